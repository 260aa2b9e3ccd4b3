/*
 * Collects the connection nodes and wire entities attached to product inserts or connectable
 * entities on a drawing, and then moves each wire so its ends sit at the current connection
 * locations of its products. GetImmediateNodes gathers nodes, and recurses into the drawing data
 * of a symbol group placed by an insert. GetConnectedWires gathers wires through one set that
 * several helpers share. For each node it walks the whole parent chain upward and the whole child
 * subtree downward. UpdateConnectionEndPoints feeds either every wire on the drawing or only the
 * wires found for a selection into ResetWiresByID. That method refits spline or polyline ends,
 * handles bridge and tag pairs, and recomputes break widths, collecting each changed entity once
 * by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Newtonsoft.Json;
using System.Windows.Forms;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using DevComponents.DotNetBar;
using System.IO.Compression;
using System.Xml.Linq;
using System.Collections;
using System.Dynamic;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    public partial class Connection
    {
        /// <summary>
        /// Determines the connections of the connection points for each product in drawing/insert.
        /// </summary>
        /// <param name="ents">All entities of the current (to be added derivative, if any) to connect</param>
        /// <param name="drawingID">drawing ID where the ents is found</param>
        public ConnectionNode[] GetImmediateNodes(ICollection<Entity> ents, int drawingID)
        {
            // The set stops a node reached through several entities, such as a parent shared by
            // two inserts, from being returned twice when it is the same node object.
            HashSet<ConnectionNode> nodes = new HashSet<ConnectionNode>();
            foreach (var ent in ents)
            {
                if (ent is ProductInsert productInsert)
                {
                    // For an insert, each node of the product on this drawing is taken, with its
                    // parent and its direct children only; grandchildren are not added here.
                    var connInsert = FindAllProductConnections(productInsert.ID, drawingID);
                    if (connInsert != null)
                    {
                        foreach (var a in connInsert)
                        {
                            nodes.Add(a);
                            if (a.Parent != null)
                            {
                                nodes.Add(a.Parent);
                            }
                            foreach (var c in a.Children)
                            {
                                nodes.Add(c);
                            }
                        }
                    }

                    // When the inserted product is a symbol group, the group's own drawing data
                    // for this insert is searched by a recursive call with that data's ID, so
                    // nodes of inserts nested inside the group are included too.
                    var group = Project.Project.Instance.SymGroupManager.GetGroup(productInsert.ProductID);
                    if (group != null)
                    {
                        var bdData = group.GetDrawDataForInsert(drawingID, productInsert.ID);
                        if (bdData != null && bdData.EntMgr != null)
                        {
                            foreach (var groupNode in GetImmediateNodes(bdData.EntMgr.GetAllProducts(), bdData.ID))
                            {
                                nodes.Add(groupNode);
                            }
                        }
                    }
                }
                else if (ent is IConnectable connectable)
                {
                    // A plain connectable entity contributes only its own node and that node's
                    // parent, never children; an unknown ConnectionID adds nothing.
                    var node = FindNode(connectable.ConnectionID);
                    if (node != null)
                    {
                        nodes.Add(node);
                        if (node.Parent != null)
                        {
                            nodes.Add(node.Parent);
                        }
                    }
                }
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// When deepCopy is true each returned entity is the result of DeepCopy rather than the
        /// drawing's own entity. If the drawing has no entity manager, an empty array is returned.
        /// </summary>
        public IXRARIX.BaseDesigner.Drawing.Entity[] GetConnectedWires(ICollection<Entity> ents, int drawingID, bool deepCopy = true)
        {
            // Membership is checked by entity ID with a linear search rather than by the set
            // itself, so a wire already taken, copied or not, is never added a second time.
            HashSet<IXRARIX.BaseDesigner.Drawing.Entity> wireEnts = new HashSet<IXRARIX.BaseDesigner.Drawing.Entity>();

            EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(drawingID);
            if (entMgr != null)
            {
                foreach (IXRARIX.BaseDesigner.Drawing.Entity ent in ents)
                {
                    if (ent is ProductInsert productInsert)
                    {
                        // For an insert, the nodes are those found for the insert plus every node
                        // on the group drawing data placed by this insert, when there is one.
                        List<ConnectionNode> nodes = FindNodeAllWires(productInsert, drawingID);
                        var bdData = Project.Project.Instance.SymGroupManager.GetDrawDataForGroupInsert(drawingID, productInsert.ID);
                        if (bdData != null)
                        {
                            nodes.AddRange(Project.Project.Instance.Connections.FindAllNodesOnDrawing(bdData.ID));
                        }

                        foreach (var node in nodes)
                        {
                            // Wires for every node, including nodes that belong to a group
                            // drawing, are looked up in this drawing's entity manager.
                            var conns1 = entMgr.GetEntitiesByConnectionID(node.ID);
                            if (conns1 != null)
                            {
                                foreach (var awire in conns1)
                                {
                                    if (wireEnts.FirstOrDefault(x => x.ID == awire.ID) == null)
                                    {
                                        if (deepCopy)
                                        {
                                            wireEnts.Add(awire.DeepCopy());
                                        }
                                        else
                                        {
                                            wireEnts.Add(awire);
                                        }

                                    }
                                }
                            }
                            // After the node's own wires, the parent chain up to its root and the
                            // full child subtree are walked, so the wires along the node's whole
                            // branch are collected.
                            WalkUpWires(node, wireEnts, entMgr, deepCopy);
                            WalkDownWires(node, wireEnts, entMgr, deepCopy);
                        }
                    }
                    else if (ent is IConnectable connectable)
                    {
                        // A connectable entity contributes only the wires that share its
                        // ConnectionID; no parent or child walk is done for it.
                        var conns2 = entMgr.GetEntitiesByConnectionID(connectable.ConnectionID);
                        if (conns2 != null)
                        {
                            foreach (var awire in conns2)
                            {
                                if (wireEnts.FirstOrDefault(x => x.ID == awire.ID) == null)
                                {
                                    if (deepCopy)
                                    {
                                        wireEnts.Add(awire.DeepCopy());
                                    }
                                    else
                                    {
                                        wireEnts.Add(awire);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return wireEnts.ToArray();
        }

        /// <summary>
        /// Adds the wires of each ancestor in turn, for example parent B and then grandparent A for
        /// node C, stopping at the first node without a parent; the node's own wires are left to
        /// the caller.
        /// </summary>
        private void WalkUpWires(ConnectionNode node, HashSet<IXRARIX.BaseDesigner.Drawing.Entity> wireEnts, EntityManager.EntityManager entMgr, bool deepCopy)
        {
            if (node != null && node.Parent != null)
            {
                var conns = entMgr.GetEntitiesByConnectionID(node.Parent.ID);
                if (conns != null)
                {
                    foreach (var ent in conns)
                    {
                        if (wireEnts.FirstOrDefault(x => x.ID == ent.ID) == null)
                        {
                            if (deepCopy)
                            {
                                wireEnts.Add(ent.DeepCopy());
                            }
                            else
                            {
                                wireEnts.Add(ent);
                            }
                        }
                    }
                }
                WalkUpWires(node.Parent, wireEnts, entMgr, deepCopy);
            }
        }

        /// <summary>
        /// Depth-first walk: each child's wires are added before that child's own children are
        /// visited, so every descendant at any depth is covered.
        /// </summary>
        private void WalkDownWires(ConnectionNode node, HashSet<IXRARIX.BaseDesigner.Drawing.Entity> wireEnts, EntityManager.EntityManager entMgr, bool deepCopy)
        {
            if (node != null && node.HasChildren)
            {
                foreach (var childNode in node.Children)
                {
                    var conns = entMgr.GetEntitiesByConnectionID(childNode.ID);
                    if (conns != null)
                    {
                        foreach (var ent in conns)
                        {
                            if (wireEnts.FirstOrDefault(x => x.ID == ent.ID) == null)
                            {
                                if (deepCopy)
                                {
                                    wireEnts.Add(ent.DeepCopy());
                                }
                                else
                                {
                                    wireEnts.Add(ent);
                                }
                            }
                        }
                    }
                    WalkDownWires(childNode, wireEnts, entMgr, deepCopy);
                }
            }
        }

        /// <summary>
        /// With no selection, every wire on the drawing is refitted; with a selection, only the
        /// wires GetConnectedWires finds for it are refitted. Returns the entities that were
        /// changed, each once.
        /// </summary>
        public List<IXRARIX.BaseDesigner.Drawing.Entity> UpdateConnectionEndPoints(int drawingID, ICollection<Entity> selected = null)
        {
            Dictionary<int, Entity> updateWires = new Dictionary<int, Entity>();
            EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(drawingID);
            if (entMgr != null)
            {
                if (selected == null)
                {                  
                    foreach (var a in entMgr.GetAllWires())
                    {
                        // The cast requires every entity from GetAllWires to implement
                        // IConnectable, otherwise an InvalidCastException is thrown.
                        var ec = (IConnectable)a;
                        // ResetWiresByID records every entity it changes under its ID, so a wire
                        // already handled through an earlier wire's connection is skipped.
                        if (!updateWires.ContainsKey(a.ID))
                        {
                            ResetWiresByID(a, drawingID, ec.ConnectionID, selected, ref updateWires);
                        }
                    }
                }
                else
                {
                    foreach (var a in GetConnectedWires(selected, drawingID, true))
                    {

                        if (!updateWires.ContainsKey(a.ID))
                        {
                            if (a is IConnectable connectable)
                            {
                                ResetWiresByID(a, drawingID, connectable.ConnectionID, selected, ref updateWires);
                            }
                        }
                    }
                }
            }

            return updateWires.Values.ToList();
        }

        /// <summary>
        /// Does nothing unless lookUp holds a node for connectionID. The node's own product gives
        /// "start", which goes to the wire's last point, and its parent's product gives "end",
        /// which goes to the first point. The entities changed are written into updatedWires by ID.
        /// </summary>
        private void ResetWiresByID(Entity wireEnt, int drawingID, int connectionID, ICollection<Entity> selected, ref Dictionary<int, Entity> updatedWires)
        {
            EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(drawingID);
            if (entMgr != null)
            {
                // All entities sharing this connection ID: one for a plain wire, or several for a
                // bridged or tagged wire, which are handled further below.
                var conns = entMgr.GetEntitiesByConnectionID(connectionID);
                if (lookUp.ContainsKey(connectionID))
                {
                    var wire = lookUp[connectionID];
                    bool hasStartEnt = false;
                    bool hasEndEnt = false;
                    Vector3 start = new Vector3();
                    Vector3 end = new Vector3();

                    if (wire.Product != null)
                    {
                        hasStartEnt = true;
                        ProductInsert pi = null;
                        // A node whose DrawingID differs from this drawing lives in group drawing
                        // data; its location is then taken from the group's insert, but only if
                        // that insert sits on this drawing.
                        if (wire.DrawingID != drawingID)
                        {
                            var groupEnt = Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(wire.DrawingID);
                            if (groupEnt.HasValue && groupEnt.Value.DrawingID == drawingID && groupEnt.Value.Ent is ProductInsert groupInsert)
                            {
                                pi = groupInsert;
                            }
                        }
                        else
                        {
                            pi = entMgr.GetEntity(wire.Product.ID) as ProductInsert;
                        }

                        if (pi != null)
                        {
                            start = pi.GetConnectionLoc();
                        }
                        else
                        {
                            // Falls back to the product's own connection location when no matching
                            // insert is found on this drawing.
                            start = wire.Product.GetConnectionLoc();
                        }
                    }

                    // The parent end is resolved in the same way as the start; without a parent
                    // product, hasEndEnt stays false and the first point is left where it is.
                    if (wire.Parent != null && wire.Parent.Product != null)
                    {
                        ProductInsert pi = null;
                        if (wire.Parent.DrawingID != drawingID)
                        {
                            var parentGroupEnt = Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(wire.Parent.DrawingID);
                            if (parentGroupEnt.HasValue && parentGroupEnt.Value.DrawingID == drawingID && parentGroupEnt.Value.Ent is ProductInsert parentInsert)
                            {
                                pi = parentInsert;
                            }
                        }
                        else
                        {
                            pi = entMgr.GetEntity(wire.Parent.Product.ID) as ProductInsert;
                        }

                        hasEndEnt = true;
                        if (pi != null)
                        {
                            end = pi.GetConnectionLoc();
                        }
                        else
                        {
                            end = wire.Parent.Product.GetConnectionLoc();
                        }                        
                    }

                    if (conns != null)
                    {
                        if (conns.Length == 1)
                        {
                            if (conns[0] is Spline spline)
                            {
                                // The wire is restyled from the line style of the product named by
                                // WireTypeID. The same product is later passed to WireReset even
                                // when it is null.
                                var junk = Project.Project.Instance.ProductSchedule.GetProduct(wire.WireTypeID);
                                if (junk != null)
                                {
                                    var wireLine = junk.GetWireLineStyle();
                                    if (wireLine != null)
                                    {
                                        spline.Color = wireLine.Color;
                                        spline.Style = wireLine.Style;
                                    }
                                }

                                // This code section determines if the wire end position has changed
                                // wire spline has changed, update wire connection position and control points to reflect the change
                                Vector3 offTreeCompStart = new Vector3();
                                Vector3 offTreeCompEnd = new Vector3();

                                // Only X and Y are compared, so a Z-only difference is not treated
                                // as a move. Example: with Knots[0] at (0,0) and the parent at
                                // (2,1), offTreeCompStart becomes (2,1) and the knot is moved,
                                // with Z set to 0.
                                if (hasEndEnt)
                                {
                                    if (spline.Knots[0].X != end.X || spline.Knots[0].Y != end.Y)
                                    {
                                        offTreeCompStart = (end - spline.Knots[0]);
                                        spline.Knots[0] = end;
                                        spline.Knots[0].Z = 0;
                                        offTreeCompStart.Z = 0;
                                    }
                                }

                                if (hasStartEnt)
                                {
                                    if (spline.Knots[spline.Knots.Count() - 1].X != start.X || spline.Knots[spline.Knots.Count() - 1].Y != start.Y)
                                    {
                                        offTreeCompEnd = (start - spline.Knots[spline.Knots.Count() - 1]);
                                        spline.Knots[spline.Knots.Count() - 1] = start;
                                        spline.Knots[spline.Knots.Count() - 1].Z = 0;
                                        offTreeCompEnd.Z = 0;
                                    }
                                }

                                // If neither end moved, the spline is not reset and not reported,
                                // although its colour and style may already have been changed
                                // above.
                                Vector3 sumOfDiff = offTreeCompStart + offTreeCompEnd;
                                if (sumOfDiff != new Vector3())
                                {
                                    // Both ends moved: either the whole wire moved along with a
                                    // selection, or the ends moved apart from each other.
                                    if (offTreeCompStart != new Vector3() && offTreeCompEnd != new Vector3())
                                    {
                                        // both end moves outside treecomp
                                        if (Vector3.Distance(offTreeCompStart, offTreeCompEnd) < 0.1 && selected != null && selected.Contains(wireEnt))
                                        {
                                            // they will end up at the same place - 0,0,0
                                            offTreeCompStart = new Vector3();
                                            offTreeCompEnd = offTreeCompStart;                             
                                        }
                                        else
                                        {
                                            // end out at 2 different places
                                            Vector3 moveStartEndPoint = (offTreeCompStart + offTreeCompEnd) / 2;
                                            for (int i = 0; i < spline.ControlPoints.Count(); i++)
                                            {
                                                spline.ControlPoints[i] += moveStartEndPoint;
                                            }
                                            for (int i = 1; i < spline.Knots.Count() - 1; i++)
                                            {
                                                spline.Knots[i] += moveStartEndPoint;
                                            }
                                        }
                                    }

                                    // Reached with a single moved end as well; in that case the
                                    // interior is not shifted first and only the reset below
                                    // adjusts the wire.
                                    if (offTreeCompStart != new Vector3() || offTreeCompEnd != new Vector3())
                                    {
                                        // The spline is passed by ref, so the entity stored in
                                        // updatedWires is whatever WireReset leaves in the
                                        // variable. The user's dynamic and default wire height
                                        // settings are passed along.
                                        entMgr.WireReset(ref spline, spline.Knots[0], spline.Knots[spline.Knots.Count() - 1], junk, Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight);
                                        updatedWires[spline.ID] = spline;
                                    }
                                }                               
                            }
                            else if (conns[0] is Polyline polyline)
                            {
                                // Polylines compare full vectors, including Z, unlike splines.
                                // Vertex 0 takes the parent location and the last vertex takes the
                                // node's own product location.
                                Vector3 changeStart = new Vector3();
                                Vector3 changeEnd = new Vector3();

                                if (hasEndEnt && polyline.Vertices[0] != end)
                                {
                                    changeStart = end - polyline.Vertices[0];
                                    polyline.Vertices[0] = end;
                                }

                                if (hasStartEnt && polyline.Vertices[polyline.Vertices.Count() - 1] != start)
                                {
                                    changeEnd = start - polyline.Vertices[polyline.Vertices.Count() - 1];
                                    polyline.Vertices[polyline.Vertices.Count() - 1] = start;
                                }

                                // Inner vertices move only when both ends changed, by the average
                                // offset; when just one end moved, only that end vertex changes.
                                if (changeStart != new Vector3() && changeEnd != new Vector3())
                                {
                                    Vector3 moveStartEndPoint = (changeStart + changeEnd) / 2;
                                    for (int i = 1; i < polyline.Vertices.Count() - 1; i++)
                                    {
                                        polyline.Vertices[i] += moveStartEndPoint;
                                    }
                                }
                                
                                // A polyline is reported even when none of its vertices changed.
                                updatedWires[polyline.ID] = polyline;
                            }
                        }
                        else if (conns.Length > 1)
                        {
                            // only bridge has 3
                            if (wire is ConnectionNodeJump jump)
                            {
                                var entManager = Project.Project.Instance.GetDrawingEntities(drawingID);

                                // When the jump's start wire is on this drawing, each half is
                                // refitted only if wireEnt is that half's spline or tag. The
                                // direct casts throw if the stored entity is of another type.
                                if (jump.StartWireID.DrawingID == drawingID)
                                {
                                    var startSpline = (Spline)entManager.GetEntity(jump.StartWireID.EntityID);
                                    var startBridgeTag = (Text)entManager.GetEntity(jump.StartTextID.EntityID);
                                    if (startBridgeTag != null && startSpline != null && wire.Parent != null)
                                    {
                                        if (wireEnt.ID == startBridgeTag.ID || wireEnt.ID == startSpline.ID)
                                        {
                                            BridgeTagMoveHelper(startBridgeTag, startSpline, wire, wire.Parent.Product, drawingID, entManager, selected, wire.Parent.DrawingID);
                                            updatedWires[startSpline.ID] = startSpline;
                                            updatedWires[startBridgeTag.ID] = startBridgeTag;
                                        }
                                    }

                                    var endSpline = (Spline)entManager.GetEntity(jump.EndWireID.EntityID);
                                    var endBridgeTag = (Text)entManager.GetEntity(jump.EndTextID.EntityID);
                                    // Only the start half checks Parent for null, since it passes
                                    // wire.Parent.Product. The end half does not use the parent.
                                    if (endBridgeTag != null && endSpline != null)
                                    {
                                        if (wireEnt.ID == endBridgeTag.ID || wireEnt.ID == endSpline.ID)
                                        {
                                            // The end half is anchored to the node's own product
                                            // and drawing, while the start half uses the parent's
                                            // product and drawing.
                                            BridgeTagMoveHelper(endBridgeTag, endSpline, wire, wire.Product, drawingID, entManager, selected, wire.DrawingID);
                                            updatedWires[endSpline.ID] = endSpline;
                                            updatedWires[endBridgeTag.ID] = endBridgeTag;
                                        }
                                    }
                                }
                                else
                                {
                                    // When the jump's start wire is on another drawing, the spline
                                    // and tag here are found by scanning every entity for a
                                    // ConnectionID equal to the node's ID. Both must exist, and
                                    // they are anchored to the node's own product.
                                    Spline startSpline = entManager.GetAllEntities().FirstOrDefault(e =>
                                    {
                                        return e is Spline s && s.ConnectionID == wire.ID;
                                    }) as Spline;

                                    Text startBridgeTag = entManager.GetAllEntities().FirstOrDefault(e =>
                                    {
                                        return e is Text t && t.ConnectionID == wire.ID;
                                    }) as Text;

                                    if (startSpline != null && startBridgeTag != null)
                                    {
                                        BridgeTagMoveHelper(startBridgeTag, startSpline, wire, wire.Product, drawingID, entManager, selected, wire.DrawingID);
                                        updatedWires[startSpline.ID] = startSpline;
                                        updatedWires[startBridgeTag.ID] = startBridgeTag;
                                    }
                                }
                            }
                            else
                            {
                                // A tag-and-spline pair that is not a jump is handed to
                                // ResetConnectionTag. It receives entMgr.ParentDesignerID and uses
                                // it to look up its entity manager.
                                ResetConnectionTag(conns, updatedWires, wire, selected, entMgr.ParentDesignerID);
                            }
                        }

                        // Break widths are recomputed for every spline on the connection, whether
                        // or not it moved. Width is the inverse of the segment length: a segment
                        // 50 long gives 0.02, and a zero length keeps the old width.
                        if (conns.Length > 0)
                        {
                            foreach (var wireSegment in conns)
                            {
                                if (wireSegment is Spline wireLine)
                                {
                                    if (wireLine.Breaks != null)
                                    {
                                        List<LineBreak> finalBreaks = new List<LineBreak>();
                                        foreach (var oldBreak in wireLine.Breaks)
                                        {
                                            double segmentLength = Connection.MeasureSplineLength(wireLine.CombinedKnotsCps, oldBreak.Segment);
                                            double width = segmentLength > 0 ? 1.0 / segmentLength : oldBreak.Width;
                                            finalBreaks.Add(new LineBreak(oldBreak.Segment, oldBreak.Time, width));
                                        }
                                        wireLine.Breaks = finalBreaks;
                                    }
                                }
                            }
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Estimates the length of one cubic Bezier segment in the XY plane by sampling t from 0 up
        /// to just under 1 in steps of 0.01 and summing the distances between successive samples.
        /// </summary>
        public static double MeasureSplineLength(Vector3[] knotsAndCps, int segment)
        {
            double length = 0.0;
            Vector3 prev = new Vector3();
            int splineOrder = 4;
            // Only arrays whose length is a multiple of four are measured; any other length
            // returns 0. Each segment owns its own group of four points, starting at
            // segment * 4, so that group must lie inside the array or an index exception is thrown.
            if (knotsAndCps.Length % splineOrder == 0)
            {
                int startKnot = segment * splineOrder;
                for (double t = 0; t < 1; t += 0.01)
                {
                    // Bernstein form (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3 P3. For
                    // points (0,0), (1,0), (2,0), (3,0), x equals 3t, so the summed length comes
                    // to about 2.97.
                    double x = (1 - t) * (1 - t) * (1 - t) * knotsAndCps[startKnot].X + 3 * (1 - t) * (1 - t) * t * knotsAndCps[startKnot + 1].X + 3 * (1 - t) * t * t * knotsAndCps[startKnot + 2].X + t * t * t * knotsAndCps[startKnot + 3].X;
                    double y = (1 - t) * (1 - t) * (1 - t) * knotsAndCps[startKnot].Y + 3 * (1 - t) * (1 - t) * t * knotsAndCps[startKnot + 1].Y + 3 * (1 - t) * t * t * knotsAndCps[startKnot + 2].Y + t * t * t * knotsAndCps[startKnot + 3].Y;
                    Vector3 curr = new Vector3(x, y, 0.0);
                    // The first sample only seeds prev; each later sample adds the straight
                    // distance from the previous one.
                    if (t > 0)
                    {
                        length += Vector3.Distance(curr, prev);
                    }
                    prev = curr;
                }
            }
            return length;
        }

        /// <summary>
        /// Picks the last Text and the last Spline in ents, restyles the spline from its wire type,
        /// and moves the pair through BridgeTagMoveHelper, anchored to the node's own product. When
        /// no entity manager is found, the passed entities are used as they are.
        /// </summary>
        private void ResetConnectionTag(Entity[] ents, Dictionary<int, Entity> updatedWires, ConnectionNode wire, ICollection<Entity> selected, int drawingID)
        {
            EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(drawingID);
            if (ents != null)
            {
                Text t = null;
                Spline l = null;
                foreach (Entity ent in ents)
                {
                    if (ent is Text)
                    {
                        t = (Text)ent;

                        if (entMgr != null)
                        {
                            // The entity held by the manager under the same ID is used when there
                            // is one, so the change lands on it; otherwise the passed entity is
                            // kept.
                            t = entMgr.GetEntity(ent.ID) as Text;
                            if (t == null)
                            {
                                t = (Text)ent;
                            }
                        }
                    }
                    else if (ent is Spline)
                    {
                        l = (Spline)ent;

                        if (entMgr != null)
                        {
                            l = entMgr.GetEntity(ent.ID) as Spline;
                            if (l == null)
                            {
                                l = (Spline)ent;
                            }
                        }

                        var junk = Project.Project.Instance.ProductSchedule.GetProduct(wire.WireTypeID);
                        if (junk != null)
                        {
                            var wireLine = junk.GetWireLineStyle();
                            if (wireLine != null)
                            {
                                l.Color = wireLine.Color;
                                l.Style = wireLine.Style;
                            }
                        }
                    }
                }
                // Both a tag and a spline are required; if either is missing, nothing is moved or
                // reported.
                if (t != null && l != null)
                {
                    BridgeTagMoveHelper(t, l, wire, wire.Product, drawingID, entMgr, selected, wire.DrawingID);
                    updatedWires[l.ID] = l;
                    updatedWires[t.ID] = t;
                }
            }
        }
    }
}
