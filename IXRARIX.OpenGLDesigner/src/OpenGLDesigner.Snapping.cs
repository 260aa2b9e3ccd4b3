/*
 * Turns a screen position into a snapped drawing point for point picking. The main
 * PickGetPointData overloads first collect the entities under the cursor. Selection filters are
 * applied, and a caller's active entity replaces the picked entity that has the same ID. Snap
 * steps are then tried in a fixed order, and the first one that matches returns: ortho against the
 * last given point, polyline intersection, per-entity snaps through GetSnapOnEntity, snapping onto
 * the given points (screen-based overload only), alignment, grid rounding, and finally the raw
 * projected location. The thin overloads only reshape their arguments before forwarding.
 * GetSnapOnEntity decides per entity type which end, middle, on-segment, perpendicular or center
 * point is in range, driven by the designer's PointPickSnap flags.
 */
using Display;
using Display.Math;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.Common;
using IXRARIX.CADImportExport;
using DevComponents.DotNetBar;
using IXRARIX.SharedData;
using Vector3 = IXRARIX.BaseDesigner.Drawing.Vector3;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        /// <summary>
        /// Picks with no earlier points, so the ortho, point and alignment steps cannot apply
        /// because each needs a previous point. Only the intersection, entity, grid and fallback
        /// steps can produce the result.
        /// </summary>
        public PickPointData PickGetPointData(int positionX, int positionY, EntityManager.SelectionFilter[] overrideFilter, List<Vector3> snapOnlyPoints = null)
        {
            // Passing null for the active entity means picked entities are used exactly as the
            // entity manager returns them.
            return this.PickGetPointData(positionX, positionY, new List<Vector3>(), overrideFilter, null, snapOnlyPoints);
        }

        /// <summary>
        /// Uses the points of earlier pick results as the reference points for ortho, point and
        /// alignment snapping, with no override filter and no active entity.
        /// </summary>
        public PickPointData PickGetPointData(int positionX, int positionY, List<PickPointData> pickPointDatas, List<Vector3> snapOnlyPoints = null)
        {
            List<Vector3> list = new List<Vector3>();
            // Order is kept, so the last pick result becomes the point that ortho and
            // perpendicular snapping measure from.
            for (int i = 0; i < pickPointDatas.Count; i++)
            {
                list.Add(pickPointDatas[i].Point);
            }
            return this.PickGetPointData(positionX, positionY, list, null, snapOnlyPoints);
        }

        /// <summary>
        /// Forwards with no override filter, so the project's selection filter settings decide
        /// which entities are considered.
        /// </summary>
        public PickPointData PickGetPointData(int positionX, int positionY, List<Vector3> points, Entity activeEntity, List<Vector3> snapOnlyPoints = null)
        {
            return this.PickGetPointData(positionX, positionY, points, null, activeEntity, snapOnlyPoints);
        }
        /// <summary>
        /// Gets the point information that snaps based on the settings to points in the drawing
        /// </summary>
        /// <param name="positionX">The current screen position.X</param>
        /// <param name="positionY">The current screen position.Y</param>
        /// <param name="points">The list of points used in align or ortho snaps.</param>

        public PickPointData PickGetPointData(int positionX, int positionY, List<Vector3> points, EntityManager.SelectionFilter[] overrideFilter = null, Entity activeEntity = null, List<Vector3> snapOnlyPoints = null)
        {
            // Snap radius for intersection and point snapping is one percent of the last extents.
            // For example, extents of 500 give a radius of 5 drawing units.
            double snapDistanceFactor = 0.01 * this.lastExtents;

            // Selection filters from the project settings are ignored on the print page even when
            // enabled; an override filter from the caller still takes precedence below.
            bool useFilters = (!IsPrintPage && Project.Project.Instance.settings.UseSelectionFilters);
            // IDs of the entities drawn under the pixel, in the order picking returns them; this
            // order decides which entity wins in the per-entity step.
            List<uint> data = renderWindow.Picking.GetEntityIds(positionX, positionY);
            List<Entity> entities = new List<Entity>();
            for (int i = 0; i < data.Count; i++)
            {
                // Entities rejected by the chosen filter come back as null and are dropped.
                Entity ent = this.EntManager.FilterEntSelection((int)data[i], (overrideFilter != null ? overrideFilter : (useFilters ? Project.Project.Instance.settings.SelectionFilter : null)), false);
                if (ent != null)
                {
                    // When the caller supplies an active entity with the same ID, that instance is
                    // snapped against instead of the one the entity manager returns.
                    if (activeEntity != null && activeEntity.ID == ent.ID)
                        entities.Add(activeEntity);
                    else
                        entities.Add(ent);
                }
            }

            // Cursor position in drawing space before any snapping; every later step measures
            // against it, and grid rounding modifies it in place.
            Vector3 clickPointNoSnap = this.PickGetLocationOnly(positionX, positionY);
            // Ortho takes priority over every other snap and returns at once, so while it is on
            // and a previous point exists, no entity or grid snap is attempted.
            if (PointPickSnapOrtho && points.Count > 0)
            {
                Vector3 last = points[points.Count - 1];
                double dx = Math.Abs(clickPointNoSnap.X - last.X);
                double dy = Math.Abs(clickPointNoSnap.Y - last.Y);
                // Keeps the axis with the larger offset from the last point and holds the other at
                // the last point's value. For last (0,0) and cursor (5,2) the result is (5,0). A
                // tie goes to X, and Z always stays the last point's Z.
                double d = Math.Max(dx, dy);
                Vector3 newPoint = last;
                if (d == dx)
                    newPoint.X = clickPointNoSnap.X;
                else if (d == dy)
                    newPoint.Y = clickPointNoSnap.Y;

                // The last point is carried in AlignedPoints as the reference the constraint was
                // measured from.
                return new PickPointData(newPoint)
                {
                    PointType = PickPointType.ORTHO,
                    AlignedPoints = new List<Display.Math.Vector3>() { new Display.Math.Vector3(last.X, last.Y, last.Z) },
                };
            }

            if (PointPickSnapIntersection)
            {
                // Only polylines take part in intersection snapping; other entity types under the
                // cursor are skipped in this step.
                IEnumerable<IXRARIX.BaseDesigner.Drawing.Entity> polylines = entities.Where(x => x is Polyline);
                // At least two picked polylines are needed before any intersection can exist.
                if (polylines != null && polylines.Count() > 1)
                {
                    double minDist = double.MaxValue;
                    Display.Math.Vector3 returnSnapPoint = new Display.Math.Vector3();
                    // Only neighbouring polylines in pick order are paired (first with second,
                    // second with third, and so on), not every combination.
                    for (int i = 0; i <= polylines.Count() - 2; i++)
                    {
                        IXRARIX.BaseDesigner.Drawing.Polyline curLine = polylines.ToArray()[i] as IXRARIX.BaseDesigner.Drawing.Polyline;
                        IXRARIX.BaseDesigner.Drawing.Polyline nextLine = polylines.ToArray()[i + 1] as IXRARIX.BaseDesigner.Drawing.Polyline;
                        // Segments run between consecutive vertices only; unlike GetSnapOnEntity,
                        // no segment joins the last vertex back to the first.
                        for (int j = 0; j < curLine.Vertices.Length - 1; j++)
                        {
                            IXRARIX.BaseDesigner.Drawing.Vector3 A1, A2, B1, B2;
                            // Z is set to zero so segments are intersected in plan view.
                            A1 = new BaseDesigner.Drawing.Vector3(curLine.Vertices[j].X, curLine.Vertices[j].Y, 0.0f);
                            A2 = new BaseDesigner.Drawing.Vector3(curLine.Vertices[j + 1].X, curLine.Vertices[j + 1].Y, 0.0f);

                            for (int k = 0; k < nextLine.Vertices.Length - 1; k++)
                            {
                                B1 = new BaseDesigner.Drawing.Vector3(nextLine.Vertices[k].X, nextLine.Vertices[k].Y, 0.0f);
                                B2 = new BaseDesigner.Drawing.Vector3(nextLine.Vertices[k + 1].X, nextLine.Vertices[k + 1].Y, 0.0f);
                                Vector3 test = new Vector3();
                                // Every segment pair is tested, and the intersection nearest the
                                // unsnapped cursor is kept, with minDist tracking its distance.
                                if (VisualMath.CalculateLineLineIntersection2D(A1, A2, B1, B2, out test))
                                {
                                    double dist = clickPointNoSnap.Distance(test);
                                    if (dist < minDist)
                                    {
                                        returnSnapPoint = EntityConvert.toVector(test);
                                        minDist = dist;
                                    }
                                }
                            }
                        }
                    }

                    // The nearest intersection is used only inside the snap radius. Otherwise
                    // picking continues with the per-entity snaps, including when nothing
                    // intersected and minDist is still at its maximum.
                    if (minDist < snapDistanceFactor)
                    {
                        return new PickPointData(EntityConvert.toVector(returnSnapPoint), PickPointType.INTERSECTION, data);
                    }
                }
            }

            // The first entity in pick order that yields any snap decides the result, even if a
            // later entity would offer a closer point.
            foreach (Entity entity in entities)
            {
                PickPointData p = GetSnapOnEntity(clickPointNoSnap, entity, data, points);
                if (p != null)
                {
                    return p;
                }
            }

            // Snaps onto the caller's points plus snapOnlyPoints. Nothing is tried when points is
            // empty, even if snapOnlyPoints has entries.
            if (PointPickSnapSmart || PointPickAdjacentProduct)
            {
                if (points.Count > 0)
                {
                    var lookPoints = new List<Vector3>();
                    lookPoints.AddRange(points);
                    if (snapOnlyPoints != null)
                    {
                        lookPoints.AddRange(snapOnlyPoints);
                    }

                    foreach (Vector3 p in lookPoints)
                    {
                        // The candidate is moved to the cursor's Z so only horizontal distance
                        // counts. With radius 5, candidate (10,10,300) and cursor (12,11,0) are
                        // about 2.24 apart, so (10,10,300) is returned with its own Z.
                        BaseDesigner.Drawing.Vector3 mousherePointOnSameHeight = new BaseDesigner.Drawing.Vector3(p.X, p.Y, clickPointNoSnap.Z);
                        if (clickPointNoSnap.Distance(mousherePointOnSameHeight) < snapDistanceFactor)
                        {
                            // No entity IDs are attached because the point comes from the given
                            // lists, not from a picked entity.
                            return new PickPointData(p, PickPointType.ON, (List<uint>)null);
                        }
                    }
                }
            }

            // Alignment works in plan with Z flattened to zero; its result is returned only when
            // GetPointDataAlign reports success.
            if (PointPickSnapSmart || PointPickSnapPerpendicular)
            {
                if (points.Count > 0)
                {
                    PickPointData pt = null;
                    if (this.GetPointDataAlign(positionX, positionY, new Display.Math.Vector3(clickPointNoSnap.X, clickPointNoSnap.Y, 0), EntityConvert.toVector(points), out pt))
                        return pt;
                }
            }

            // Grid snapping needs a positive spacing; with zero or negative spacing picking falls
            // through to the raw location.
            if (PointPickSnapCoord)
            {
                if (PointPickSnapCoordSpacing > 0)
                {
                    // Each axis is rounded to the nearest multiple of the spacing, with halves
                    // going away from zero. Half a spacing is added in the direction of the
                    // value's sign, then the int cast truncates toward zero.
                    double acceptanceZone = PointPickSnapCoordSpacing / 2;
                    // Math.Sign gives 0 for zero, which counts as positive here; with spacing 10,
                    // zero becomes 5, truncates to 0 and stays zero.
                    double sX = Math.Sign(clickPointNoSnap.X) > -1 ? 1 : -1;
                    double sY = Math.Sign(clickPointNoSnap.Y) > -1 ? 1 : -1;
                    double sZ = Math.Sign(clickPointNoSnap.Z) > -1 ? 1 : -1;
                    clickPointNoSnap.X = clickPointNoSnap.X + (sX * acceptanceZone);
                    // Example with spacing 10: X 14 becomes 19, truncates to 1 and gives 10; X 16
                    // becomes 21 and gives 20; X -14 becomes -19, truncates to -1 and gives -10.
                    clickPointNoSnap.X = (int)((clickPointNoSnap.X) / PointPickSnapCoordSpacing);
                    clickPointNoSnap.X = clickPointNoSnap.X * PointPickSnapCoordSpacing;
                    clickPointNoSnap.Y = clickPointNoSnap.Y + (sY * acceptanceZone);
                    clickPointNoSnap.Y = (int)(clickPointNoSnap.Y / PointPickSnapCoordSpacing);
                    clickPointNoSnap.Y = clickPointNoSnap.Y * PointPickSnapCoordSpacing;
                    clickPointNoSnap.Z = clickPointNoSnap.Z + (sZ * acceptanceZone);
                    clickPointNoSnap.Z = (int)(clickPointNoSnap.Z / PointPickSnapCoordSpacing);
                    clickPointNoSnap.Z = clickPointNoSnap.Z * PointPickSnapCoordSpacing;
                    return new PickPointData(clickPointNoSnap);
                }
            }

            // With no snap found, the screen position is converted straight to 3D by the render
            // window and returned as a plain pick result.
            return new PickPointData(EntityConvert.toVector(renderWindow.PixelLocationTo3D(positionX, positionY)));
        }
        /// <summary>
        /// Gets the point information that snaps based on the settings to points given and passed in point in drawing.
        /// Purpose of this call is to use the point that has been clicked and to get the PickPointData snap information for it.
        /// </summary>
        public PickPointData PickGetPointData(int positionX, int positionY, Vector3 pt3d, List<Vector3> points, EntityManager.SelectionFilter[] overrideFilter = null, Entity activeEntity = null)
        {
            // Same pipeline as the screen-based overload, but distances are measured from the
            // supplied pt3d. The screen position is still used for entity picking and alignment,
            // and also for grid snapping and the fallback.
            double snapDistanceFactor = 0.01 * this.lastExtents;

            List<uint> data = renderWindow.Picking.GetEntityIds(positionX, positionY);
            List<Entity> entities = new List<Entity>();
            for (int i = 0; i < data.Count; i++)
            {
                // There is no print page check here, so enabled selection filters apply on every
                // page.
                Entity ent = this.EntManager.FilterEntSelection((int)data[i], (overrideFilter != null ? overrideFilter : (Project.Project.Instance.settings.UseSelectionFilters ? Project.Project.Instance.settings.SelectionFilter : null)), false);
                if (ent != null)
                {
                    if (activeEntity != null && activeEntity.ID == ent.ID)
                        entities.Add(activeEntity);
                    else
                        entities.Add(ent);
                }
            }

            // The points list is read without a null check here and in the perpendicular entity
            // snap, so callers pass an empty list when they have no points.
            if (PointPickSnapOrtho && points.Count > 0)
            {
                Vector3 last = points[points.Count - 1];
                double dx = Math.Abs(pt3d.X - last.X);
                double dy = Math.Abs(pt3d.Y - last.Y);
                double d = Math.Max(dx, dy);
                Vector3 newPoint = last;
                if (d == dx)
                    newPoint.X = pt3d.X;
                else if (d == dy)
                    newPoint.Y = pt3d.Y;
                return new PickPointData(newPoint)
                {
                    PointType = PickPointType.ORTHO,
                    AlignedPoints = new List<Display.Math.Vector3>() { new Display.Math.Vector3(last.X, last.Y, last.Z) },
                };
            }

            // Intersection snapping matches the screen-based overload except that distances are
            // measured from pt3d.
            if (PointPickSnapIntersection)
            {
                IEnumerable<IXRARIX.BaseDesigner.Drawing.Entity> polylines = entities.Where(x => x is Polyline);
                if (polylines != null && polylines.Count() > 1)
                {
                    double minDist = double.MaxValue;
                    Display.Math.Vector3 returnSnapPoint = new Display.Math.Vector3();
                    for (int i = 0; i <= polylines.Count() - 2; i++)
                    {
                        IXRARIX.BaseDesigner.Drawing.Polyline curLine = polylines.ToArray()[i] as IXRARIX.BaseDesigner.Drawing.Polyline;
                        IXRARIX.BaseDesigner.Drawing.Polyline nextLine = polylines.ToArray()[i + 1] as IXRARIX.BaseDesigner.Drawing.Polyline;
                        for (int j = 0; j < curLine.Vertices.Length - 1; j++)
                        {
                            IXRARIX.BaseDesigner.Drawing.Vector3 A1, A2, B1, B2;
                            A1 = new BaseDesigner.Drawing.Vector3(curLine.Vertices[j].X, curLine.Vertices[j].Y, 0.0f);
                            A2 = new BaseDesigner.Drawing.Vector3(curLine.Vertices[j + 1].X, curLine.Vertices[j + 1].Y, 0.0f);

                            for (int k = 0; k < nextLine.Vertices.Length - 1; k++)
                            {
                                B1 = new BaseDesigner.Drawing.Vector3(nextLine.Vertices[k].X, nextLine.Vertices[k].Y, 0.0f);
                                B2 = new BaseDesigner.Drawing.Vector3(nextLine.Vertices[k + 1].X, nextLine.Vertices[k + 1].Y, 0.0f);
                                Vector3 test = new Vector3();
                                if (VisualMath.CalculateLineLineIntersection2D(A1, A2, B1, B2, out test))
                                {
                                    double dist = pt3d.Distance(test);
                                    if (dist < minDist)
                                    {
                                        returnSnapPoint = EntityConvert.toVector(test);
                                        minDist = dist;
                                    }
                                }
                            }
                        }
                    }
                    if (minDist < snapDistanceFactor)
                    {
                        return new PickPointData(EntityConvert.toVector(returnSnapPoint), PickPointType.INTERSECTION, data);
                    }
                }
            }
            
            // Each picked entity is tested against pt3d, and the first one yielding a snap wins.
            foreach (Entity entity in entities)
            {
                PickPointData p = GetSnapOnEntity(pt3d, entity, data, points);
                if (p != null)
                {
                    return p;
                }
            }

            // This overload has no step snapping onto the given points, so it goes straight from
            // the entity snaps to alignment; only this step checks points for null.
            if (PointPickSnapSmart || PointPickSnapPerpendicular)
            {
                if (points != null && points.Count > 0)
                {
                    PickPointData pt = null;
                    if (this.GetPointDataAlign(positionX, positionY, new Display.Math.Vector3(pt3d.X, pt3d.Y, 0), EntityConvert.toVector(points), out pt))
                        return pt;
                }
            }
            if (PointPickSnapCoord)
            {
                if (PointPickSnapCoordSpacing > 0)
                {
                    // Grid rounding discards the supplied pt3d and restarts from the cursor's
                    // projected location, then rounds each axis as in the screen-based overload.
                    pt3d = this.PickGetLocationOnly(positionX, positionY);
                    double acceptanceZone = PointPickSnapCoordSpacing / 2;
                    double sX = Math.Sign(pt3d.X) > -1 ? 1 : -1;
                    double sY = Math.Sign(pt3d.Y) > -1 ? 1 : -1;
                    double sZ = Math.Sign(pt3d.Z) > -1 ? 1 : -1;
                    pt3d.X = pt3d.X + (sX * acceptanceZone);
                    pt3d.X = (int)((pt3d.X) / PointPickSnapCoordSpacing);
                    pt3d.X = pt3d.X * PointPickSnapCoordSpacing;
                    pt3d.Y = pt3d.Y + (sY * acceptanceZone);
                    pt3d.Y = (int)(pt3d.Y / PointPickSnapCoordSpacing);
                    pt3d.Y = pt3d.Y * PointPickSnapCoordSpacing;
                    pt3d.Z = pt3d.Z + (sZ * acceptanceZone);
                    pt3d.Z = (int)(pt3d.Z / PointPickSnapCoordSpacing);
                    pt3d.Z = pt3d.Z * PointPickSnapCoordSpacing;
                    return new PickPointData(pt3d);
                }
            }
            // The fallback also ignores pt3d and returns the render window's conversion of the
            // screen position.
            return new PickPointData(EntityConvert.toVector(renderWindow.PixelLocationTo3D(positionX, positionY)));
        }

        /* This function gives PickPointData related information to the point given and the entity given */
        /// <summary>
        /// This function gives PickPointData related information to the point given and the entity given
        /// </summary>
        public PickPointData GetSnapOnEntity(BaseDesigner.Drawing.Vector3 point, BaseDesigner.Drawing.Entity ent, List<uint> datas, List<BaseDesigner.Drawing.Vector3> points, bool smartSnap, bool endSnap, bool midSnap, bool centerSnap, bool perpSnap = false)
        {
            // Radius for the rectangle, arc and product insert center snaps; polylines use their
            // own, larger threshold below.
            double snapDistanceFactor = 0.01 * this.lastExtents;
            if (ent is Polyline)
            {
                // factor starts at five percent of the render window's extents and shrinks to the
                // distance of each accepted candidate. Each later candidate must be closer than
                // the best so far, so the result is the nearest qualifying point over all vertices
                // and segments.
                double factor = 0.05 * renderWindow.Extents;
                // ABS is only the starting value and is never returned, because a result requires
                // entityBaseMouseDetected, which is always set together with a new type.
                PickPointType type = PickPointType.ABS;
                BaseDesigner.Drawing.Polyline ent2 = ent as BaseDesigner.Drawing.Polyline;
                Display.Math.Vector3 pnt = new Display.Math.Vector3();
                bool entityBaseMouseDetected = false;
                for (int i = 0; i < ent2.Vertices.Length; i++)
                {

                    // The bitwise | on bools evaluates both flags and gives the same result as ||.
                    if (smartSnap | endSnap)
                    {
                        //if the vertice equal then that has to be choosen.
                        if (point == ent2.Vertices[i])
                        {
                            // An exact hit sets factor to zero, so no later candidate can beat it
                            // on distance, and continue skips the middle and perpendicular checks
                            // for this vertex. A later exact hit can still replace it, since
                            // equality checks ignore factor.
                            type = PickPointType.END;
                            factor = 0;
                            pnt = new Display.Math.Vector3(ent2.Vertices[i].X, ent2.Vertices[i].Y, ent2.Vertices[i].Z);
                            entityBaseMouseDetected = true;
                            continue;
                        }
                        else if (point.Distance(ent2.Vertices[i]) < factor)
                        {
                            type = PickPointType.END;
                            // Example: with a starting factor of 25, a vertex at distance 10
                            // becomes END and factor drops to 10, so a later midpoint at distance
                            // 12 no longer qualifies.
                            factor = point.Distance(ent2.Vertices[i]);
                            pnt = new Display.Math.Vector3(ent2.Vertices[i].X, ent2.Vertices[i].Y, ent2.Vertices[i].Z);
                            entityBaseMouseDetected = true;
                        }
                    }
                    // The modulo index wraps the last vertex to the first, so every polyline is
                    // treated as closed: for the last vertex, the segment back to vertex zero is
                    // tested too.
                    if (smartSnap | midSnap)
                    {
                        //Gets the middle of the line that we are on.
                        Vector3 midPoint = IXRARIX.BaseDesigner.Drawing.VisualMath.MidPointOfLine(ent2.Vertices[i], ent2.Vertices[(i + 1) % ent2.Vertices.Length]);
                        if (point == midPoint)
                        {
                            type = PickPointType.MIDDLE;
                            factor = 0;
                            pnt = new Display.Math.Vector3(midPoint.X, midPoint.Y, midPoint.Z);
                            entityBaseMouseDetected = true;
                            continue;
                        }
                        else if (point.Distance(midPoint) < factor)
                        {
                            type = PickPointType.MIDDLE;
                            factor = point.Distance(midPoint);
                            pnt = new Display.Math.Vector3(midPoint.X, midPoint.Y, midPoint.Z);
                            entityBaseMouseDetected = true;
                        }
                    }
                    if (smartSnap | perpSnap)
                    {
                        // Projection of the cursor onto the segment's line; it only counts when
                        // OnSegment confirms it lies between the segment's two vertices.
                        Vector3 pntOn = VisualMath.PointProjectedToLine(ent2.Vertices[i], ent2.Vertices[(i + 1) % ent2.Vertices.Length], point);
                        if (VisualMath.OnSegment(ent2.Vertices[i], pntOn, ent2.Vertices[(i + 1) % ent2.Vertices.Length]))
                        {
                            bool specialPerpSnapAdded = false;
                            // The perpendicular variant needs the explicit perpendicular flag and
                            // a previous point; smart snap alone only produces ON snaps.
                            if (perpSnap && points.Count > 0)
                            {
                                Vector3 lp = points[points.Count - 1];
                                Vector3 dirv = pntOn - lp;
                                if (dirv.Magnitude > 0)
                                {
                                    dirv.Normalize();
                                    Vector3 lv = ent2.Vertices[i] - ent2.Vertices[(i + 1) % ent2.Vertices.Length];
                                    if (lv.Magnitude > 0)
                                    {
                                        lv.Normalize();
                                        // The direction from the last point to the projection
                                        // counts as perpendicular when its dot product with the
                                        // segment direction is under 0.05, roughly between 87 and
                                        // 93 degrees.
                                        if (Math.Abs(Vector3.DotProduct(dirv, lv)) < 0.05)
                                        {
                                            //It is perpendicular to the line.
                                            Vector3 ort = new Vector3();
                                            // ort is the segment direction turned by 90 degrees,
                                            // with the sign chosen from dirv.X; either sign
                                            // describes the same line through the last point.
                                            if (dirv.X < 0)
                                            {
                                                ort = new Vector3(-lv.Y, lv.X, 0);
                                            }
                                            else
                                            {
                                                ort = new Vector3(lv.Y, -lv.X, 0);
                                            }
                                            Vector3 direction = new Vector3();
                                            // Intersecting the segment's line with the normal
                                            // through the last point gives the exact foot of the
                                            // perpendicular, which is reported instead of the
                                            // cursor's projection.
                                            VisualMath.CalculateLineLineIntersection(ent2.Vertices[i], ent2.Vertices[(i + 1) % ent2.Vertices.Length], lp, lp + ort, out direction);
                                            if (point == pntOn)
                                            {
                                                type = PickPointType.PERPENDICULAR;
                                                factor = 0;
                                                pnt = new Display.Math.Vector3(direction.X, direction.Y, direction.Z);
                                                specialPerpSnapAdded = true;
                                                entityBaseMouseDetected = true;
                                                continue;
                                            }
                                            else if (point.Distance(pntOn) < factor / 4.0f)
                                            {
                                                type = PickPointType.PERPENDICULAR;
                                                // ON and PERPENDICULAR candidates must lie within a
                                                // quarter of the current factor, and factor then
                                                // becomes four times their distance. For example,
                                                // with factor 10 a projection at 2 passes 2.5 and
                                                // leaves factor 8, so a midpoint at 7 can still win
                                                // afterwards.
                                                factor = Math.Min(point.Distance(pntOn) * 4.0f, factor);
                                                pnt = new Display.Math.Vector3(direction.X, direction.Y, direction.Z);
                                                specialPerpSnapAdded = true;
                                                entityBaseMouseDetected = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // When the perpendicular case did not apply, the projection itself is
                            // offered as an ON snap under the same quarter-factor rule, without
                            // skipping later checks.
                            if (!specialPerpSnapAdded)
                            {
                                if (point == pntOn)
                                {
                                    type = PickPointType.ON;
                                    factor = 0;
                                    pnt = new Display.Math.Vector3(pntOn.X, pntOn.Y, pntOn.Z);
                                    entityBaseMouseDetected = true;
                                }
                                else if (point.Distance(pntOn) < factor / 4.0f)
                                {
                                    type = PickPointType.ON;
                                    factor = Math.Min(point.Distance(pntOn) * 4.0f, factor);
                                    pnt = new Display.Math.Vector3(pntOn.X, pntOn.Y, pntOn.Z);
                                    entityBaseMouseDetected = true;
                                }
                            }
                        }
                    }
                }

                if (entityBaseMouseDetected)
                {
                    // Only this entity's ID is kept in the result, so callers see which picked
                    // entity produced the snap.
                    return new PickPointData(EntityConvert.toVector(pnt), type, datas.Where(x => x == ent.ID).ToList());
                }
            }
            else
            {
                // Image frames and text never produce a snap.
                if (!(ent is ImageFrame) && !(ent is Text))
                {
                    
                    if (ent is Rectangle)
                    {
                        Rectangle ent2 = ent as Rectangle;
                        if (smartSnap | centerSnap)
                        {
                            // The rectangle's center snap needs the point within the one-percent
                            // radius.
                            if (ent2.Basepoint.Distance(point) < snapDistanceFactor)
                            {
                                return new PickPointData(ent2.Basepoint, PickPointType.CENTER, datas);
                            }
                        }
                        // Otherwise the rectangle's vertices become a polyline with the same ID
                        // and are snapped recursively. The ID filter in the result still matches
                        // the picked rectangle, and the wrap-around segment closes the outline.
                        Polyline e = new Polyline(ent2.ID, ent2.GetVertices());
                        return GetSnapOnEntity(point, e, datas, points, smartSnap, endSnap, midSnap, centerSnap, perpSnap);
                    }
                    else if (ent is Arc)
                    {
                        Arc ent2 = ent as Arc;
                        if (smartSnap | centerSnap)
                        {
                            // The second condition holds for any arc whose start and end angles
                            // differ by less than 360, so such arcs return their center wherever
                            // the point is. When neither condition holds the arc yields no snap,
                            // since arcs get no end or middle snapping.
                            if (ent2.Basepoint.Distance(point) < snapDistanceFactor || Math.Abs(ent2.StartAngle - ent2.EndAngle) < 360)
                            {
                                return new PickPointData(ent2.Basepoint, PickPointType.CENTER, datas);
                            }
                        }
                    }
                    else if (ent is ProductInsert)
                    {
                        ProductInsert ent2 = ent as ProductInsert;
                        // The insert's base point is flattened to Z zero, so a point at another
                        // height is compared including that height difference.
                        var clickPointOnSameHeight = new Vector3(ent2.Basepoint.X, ent2.Basepoint.Y, 0);
                        if (smartSnap | centerSnap)
                        {
                            if (clickPointOnSameHeight == point || clickPointOnSameHeight.Distance(point) < snapDistanceFactor)
                            {
                                // Returned without a snap type or entity IDs, unlike the other
                                // center snaps.
                                return new PickPointData(clickPointOnSameHeight);
                            }
                        }
                    }
                    else if (ent is BlockInsert)
                    {
                        if (ent is BlockInsert && ent != null)
                        {
                            var ent2 = ent as BlockInsert;
                            if (smartSnap | centerSnap)
                            {
                                
                                // Block inserts snap to the base point of their bounds whenever
                                // center or smart snapping is on, with no distance check; null
                                // bounds give no snap.
                                var bounds = ent2.GetBounds(false);
                                if (bounds != null)
                                {
                                    return new PickPointData(bounds.Basepoint);
                                }
                            }
                        }
                    }
                }
            }
            // null tells the callers to try the next entity or move on to the next snap step.
            return null;
        }
        /* This function gives PickPointData related information to the point given and the entity given */
        /// <summary>
        /// This function gives PickPointData related information to the point given and the entity given
        /// </summary>
        public PickPointData GetSnapOnEntity(BaseDesigner.Drawing.Vector3 point, BaseDesigner.Drawing.Entity ent, List<uint> datas, List<BaseDesigner.Drawing.Vector3> points)
        {
            // Uses the designer's current snap flags; callers needing a different combination call
            // the full overload directly.
            return GetSnapOnEntity(point, ent, datas, points, PointPickSnapSmart, PointPickSnapEnd, PointPickSnapMiddle, PointPickSnapCenter, PointPickSnapPerpendicular);
        }
    }
}
