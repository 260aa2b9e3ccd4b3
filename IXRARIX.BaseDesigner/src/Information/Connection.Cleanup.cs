/*
 * Checks a tree of connection nodes against the project's drawings and product schedule, which it
 * reaches through the project singleton. It removes wire entities from the drawings and appends a
 * one-line message for each change to a shared StringBuilder. Nodes are not removed here: they are
 * only recorded in the caller's toDelete set or toMakeTopLevel list, so the caller must apply
 * those collections afterwards. RebuildMissingWires walks the same tree and recreates wires whose
 * stored ID no longer resolves. Two other passes remove entities tied to top-level connection IDs,
 * and wires whose ConnectionID is not linked to the drawing they sit on; both return their
 * messages as a string. A recursive helper gathers every node in a tree that names a given parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ProductLogicFactory;

namespace IXRARIX.BaseDesigner.Information
{
    public partial class Connection
    {
        /// <summary>
        /// Runs its checks on one node in a fixed order: drawing, product insert, schedule product,
        /// wire product type, spline count, WireID resolution, overlaps, wireless child node, then
        /// jump consistency. The ref collections are shared by the whole recursion. A node already
        /// in toDelete skips every check, but its children are still visited. A null node does
        /// nothing, and a node with no Product is deleted without visiting its children.
        /// </summary>
        private void CleanupDeletedNodes(ConnectionNode node, ref HashSet<ConnectionNode> toDelete, ref List<ConnectionNode> toMakeTopLevel, ref StringBuilder sb)
        {
            if (node != null && node.Product != null)
            {
                // A null result means the node's drawing is gone, which is handled by the else
                // branch near the end: the node is deleted with no entity removal.
                var dd = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);

                if (dd != null)
                {
                    // A node can already be in the set, for example when an overlap check on an
                    // earlier node marked it. Its children are then still processed further down,
                    // and their wires are removed there.
                    if (!toDelete.Contains(node))
                    {
                        // Product.ID is the ID of the insert entity on this drawing. Because of
                        // the "as" cast, an entity of any other type counts the same as a missing
                        // insert.
                        ProductInsert pi = dd.EntMgr.GetEntity(node.Product.ID) as ProductInsert;

                        if (pi == null)
                        {
                            toDelete.Add(node);

                            // Only IConnectable entities carrying this node's connection ID are
                            // removed; other kinds of entity on the same connection are left in
                            // place.
                            var wires = dd.EntMgr.GetEntitiesByConnectionID(node.ID).Where(x => x is IConnectable).ToArray();
                            if (wires != null && wires.Count() > 0)
                            {
                                dd.EntMgr.RemoveEntities(wires);

                                // The message reports how many entities were removed and the
                                // drawing name.
                                sb.AppendLine(string.Format("Removed connection node and {0} associated wires on {1}: product location does not exist", wires.Count(), dd.Name));
                            }
                            else
                            {
                                sb.AppendLine(string.Format("Removed connection node: product does on exist on {0}", dd.Name));
                            }
                        }
                        else
                        {
                            // Each removal below sets deleted, which gates the checks from the
                            // spline count onward. The schedule check and the wire-type check both
                            // run either way, so one node can log two removal messages.
                            bool deleted = false;
                            // This lookup uses ProductID, the product-schedule key, not the
                            // insert's entity ID. prod is kept so that messages further down can
                            // use its label.
                            Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);

                            if (prod == null)
                            {
                                toDelete.Add(node);
                                deleted = true;

                                // Only this branch removes the product insert entity itself. The
                                // other removal paths leave the insert and remove wires or
                                // nothing.
                                dd.EntMgr.RemoveEntity(pi.ID, true);
                                sb.AppendLine(string.Format("Removed node & insert: No Product Schedule Match {0}", node.Product.ProductID));
                            }

                            // WireTypeID must resolve to a schedule product whose Type is Wire. A
                            // product of any other type fails the same way as a missing one.
                            Product wireProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID);
                            if (wireProduct == null || wireProduct.Type != Product.ObjectType.Wire)
                            {
                                toDelete.Add(node);
                                deleted = true;

                                var wires = dd.EntMgr.GetEntitiesByConnectionID(node.ID).Where(x => x is IConnectable).ToArray();
                                if (wires != null && wires.Count() > 0)
                                {
                                    dd.EntMgr.RemoveEntities(wires);

                                    sb.AppendLine(string.Format("Removed connection node and {0} associated wires on {1}: cannot find wire product for ID {2}", wires.Count(), dd.Name, node.WireTypeID));
                                }
                                else
                                {
                                    sb.AppendLine(string.Format("Removed connection node: cannot find wire product for ID {0}, also node was and missing wires", node.WireTypeID));
                                }
                            }

                            if (!deleted)
                            {
                                // Counts only Spline entities that carry this connection ID. Jump
                                // nodes may have two and other nodes one. For example, a plain
                                // node with two splines gives 2 > 1 and is removed, while a jump
                                // node with the same two is kept.
                                var wiresFound = dd.EntMgr.GetAllEntities().OfType<Spline>().Where(s => s.ConnectionID == node.ID);
                                bool jump = node is ConnectionNodeJump;

                                if ((jump && wiresFound.Count() > 2) || (!jump && wiresFound.Count() > 1))
                                {
                                    toDelete.Add(node);
                                    deleted = true;

                                    // Unlike most removals here, this one removes no wires; it
                                    // only records the node.
                                    sb.AppendLine(string.Format("Removed node: too many wires referencing it.", dd.Name));
                                }
                            }

                            // Computed once, before any later removal in this call. It is reused
                            // by the wireless-node check and by the jump lookups below.
                            var nodeWires = dd.EntMgr.GetEntitiesByConnectionID(node.ID).Where(x => x is IConnectable).ToArray();
                            if (!deleted)
                            {
                                // A positive WireID means the node names a specific wire entity;
                                // the check first tries to resolve it on the node's own drawing.
                                if (node.WireID > 0)
                                {
                                    Entity res = dd.EntMgr.GetEntity(node.WireID);

                                    // On a symbol-group drawing, the wire may instead exist on the
                                    // drawing where the group is inserted, so that drawing's
                                    // entity manager is searched as a fallback.
                                    if (res == null && dd.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup)
                                    {
                                        var sg = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(node.DrawingID);

                                        if (sg != null)
                                        {
                                            var di = sg.GetInsertForDrawingID(node.DrawingID);
                                            if (di.HasValue)
                                            {
                                                var dd2 = IXRARIX.Project.Project.Instance.GetDrawingData(di.Value.DrawingID);
                                                if (dd2 != null && dd2.EntMgr != null)
                                                {
                                                    res = dd2.EntMgr.GetEntity(node.WireID);
                                                }
                                            }
                                        }
                                    }

                                    // If the wire is still unresolved, the node is repaired when
                                    // its connection ID has exactly one entity and that entity is
                                    // a Spline. Example: a single spline with ID 42 sets WireID to
                                    // 42 and keeps the node. Zero entities, or two or more, delete
                                    // the node.
                                    if (res == null)
                                    {
                                        var ids = dd.EntMgr.GetEntitiesByConnectionID(node.ID);

                                        // Unlike nodeWires, this list is not filtered to
                                        // IConnectable, so any extra entity on the connection
                                        // blocks the repair.
                                        if (ids != null && ids.Length == 1 && ids[0] is IXRARIX.BaseDesigner.Drawing.Spline)
                                        {
                                            node.WireID = ids[0].ID;
                                        }
                                        else
                                        {
                                            toDelete.Add(node);
                                            deleted = true;

                                            sb.AppendLine(string.Format("Removed node: missing wire on {0}", dd.Name));

                                            // debugCleanup places a text marker at the node's
                                            // basepoint, so the reason for the removal can be seen
                                            // on the drawing.
                                            if (debugCleanup)
                                            {
                                                dd.EntMgr.CreateText(node.Product.Basepoint, "missing wire");
                                            }
                                        }
                                    }
                                }
                                else if (node.WireID <= 0 && node.Parent != null && nodeWires.Length == 1)
                                {
                                    // if another wire is on connectionID and it's terminating at the proper position, set the wireID to it.
                                    var wc = nodeWires[0] as Spline;
                                    if (wc != null)
                                    {
                                        // The knot's own Z is used in the comparison point, so
                                        // only XY distance counts. Example: knot (10, 20, 5) and
                                        // basepoint (10.3, 20.2) give a distance of about 0.36,
                                        // which is under 0.5, so the wire is adopted. Either end
                                        // of the spline may match.
                                        var sp = wc.Knots[0];
                                        if (IXRARIX.BaseDesigner.Drawing.Vector3.Distance(sp, new Vector3(node.Product.Basepoint.X, node.Product.Basepoint.Y, wc.Knots[0].Z)) < 0.5
                                            || IXRARIX.BaseDesigner.Drawing.Vector3.Distance(wc.Knots.Last(), new Vector3(node.Product.Basepoint.X, node.Product.Basepoint.Y, wc.Knots.Last().Z)) < 0.5)
                                        {
                                            node.WireID = nodeWires[0].ID;
                                        }
                                    }
                                }

                                // The current toDelete set is passed in with the insert, drawing
                                // and wire type. Two or more results are then reduced in tiers.
                                // This step never sets deleted, so the later checks still run for
                                // the current node.
                                HashSet<ConnectionNode> overlaps = FindOverlappingProductNodes(node.Product.ID, node.DrawingID, node.WireTypeID, toDelete);
                                if (overlaps != null && overlaps.Count >= 2)
                                {
                                    // Tier one deletes each overlapping node that has no
                                    // IConnectable entities, either on itself or, failing that, on
                                    // its first child that has any.
                                    int count = 0;
                                    foreach (ConnectionNode o in overlaps)
                                    {
                                        var overlapWires = dd.EntMgr.GetEntitiesByConnectionID(o.ID).Where(x => x is IConnectable).ToArray();

                                        // A node with no entities of its own still counts as wired
                                        // when one of its children has them; the loop stops at the
                                        // first such child.
                                        if (overlapWires.Length == 0 && o.HasChildren)
                                        {
                                            foreach (ConnectionNode c in o.Children)
                                            {
                                                overlapWires = dd.EntMgr.GetEntitiesByConnectionID(c.ID).Where(x => x is IConnectable).ToArray();

                                                if (overlapWires.Length > 0)
                                                    break;
                                            }
                                        }

                                        if (overlapWires.Length == 0)
                                        {
                                            toDelete.Add(o);
                                            count++;
                                        }
                                    }

                                    // Tier two runs only if tier one deleted nothing. When at
                                    // least one overlapping node has children, every childless
                                    // overlapping node is deleted, so the nodes that carry
                                    // subtrees survive.
                                    if (count == 0)
                                    {
                                        bool foundChildren = false;
                                        foreach (ConnectionNode o in overlaps)
                                        {
                                            if (o.HasChildren)
                                            {
                                                foundChildren = true;
                                                break;
                                            }
                                        }

                                        if (foundChildren)
                                        {
                                            foreach (ConnectionNode o in overlaps)
                                            {
                                                if (!o.HasChildren)
                                                {
                                                    toDelete.Add(o);
                                                    count++;
                                                }
                                            }
                                        }
                                        
                                    }

                                    // Tier three keeps one node and deletes the rest. Example:
                                    // three overlapping nodes, all wired and all childless, give
                                    // count 0 after tiers one and two, and here two are deleted.
                                    // The survivor is whichever node the HashSet enumerates first.
                                    if (count == 0)
                                    {
                                        overlaps.Remove(overlaps.First());
                                        foreach (ConnectionNode o in overlaps)
                                        {
                                            toDelete.Add(o);
                                            count++;
                                        }
                                    }

                                    // Because the set holds at least two nodes, at least one of
                                    // the tiers deletes a node, so count is at least 1 here.
                                    sb.AppendLine(string.Format("Removed nodes: {0} overlapping nodes on {1}", count, dd.Name));

                                    if (debugCleanup)
                                    {
                                        dd.EntMgr.CreateText(node.Product.Basepoint, "overlap");
                                    }
                                }
                            }

                            if (!deleted)
                            {
                                // Only nodes with a parent are checked for having no wires; a
                                // top-level node without wires is kept.
                                if (node.Parent != null)
                                {
                                    if (nodeWires == null || nodeWires.Length == 0)
                                    {
                                        // A wireless node with children is promoted instead of
                                        // deleted, so its subtree survives. A wireless node
                                        // without children is deleted.
                                        if (node.HasChildren)
                                        {
                                            // level up node
                                            if (prod != null && !String.IsNullOrEmpty(prod.Label))
                                            {
                                                // Line breaks are stripped from the label so each
                                                // message stays on one line. When a label is
                                                // present, the basepoint is formatted with "N0".
                                                sb.AppendLine(string.Format("Moved {1} to top level: No associated wires on {0} {2}", dd.Name, StringHelper.RemoveLineBreaks(prod.Label), node.Product.Basepoint.ToString("N0")));
                                            }
                                            else
                                            {
                                                sb.AppendLine(string.Format("Moved to top level: No associated wires on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                            }
                                            // The promotion itself is left to the caller. deleted
                                            // stays false, so the jump checks below still run for
                                            // a promoted node.
                                            toMakeTopLevel.Add(node);

                                            if (debugCleanup)
                                            {
                                                dd.EntMgr.CreateText(node.Product.Basepoint, "parent missing wire by wireID");
                                            }
                                        }
                                        else
                                        {
                                            if (prod != null && !String.IsNullOrEmpty(prod.Label))
                                            {
                                                sb.AppendLine(string.Format("Removed Node: No associated wires on {0} {1} {2}", dd.Name, StringHelper.RemoveLineBreaks(prod.Label), node.Product.Basepoint.ToString("N0")));
                                            }
                                            else
                                            {
                                                sb.AppendLine(string.Format("Removed Node: No associated wires on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                            }
                                            // Unlike the wire-count removals above, this path
                                            // removes no entities, because nodeWires found none.
                                            toDelete.Add(node);
                                            deleted = true;

                                            if (debugCleanup)
                                            {
                                                dd.EntMgr.CreateText(node.Product.Basepoint, "parent missing wire by connectionID");
                                            }
                                        }
                                    }
                                }
                            }

                            if (!deleted)
                            {
                                // The jump checks stop at the first failure. In order: text and
                                // wire references must share a drawing at each end, both ends must
                                // share a drawing, and the node must sit on that drawing or in a
                                // symbol group inserted on it. Then the start wire, start text,
                                // end wire and end text must each be found. These removals do not
                                // set deleted, but no check follows them.
                                ConnectionNodeJump jump = node as ConnectionNodeJump;
                                if (jump != null)
                                {
                                    if (jump.StartTextID.DrawingID != jump.StartWireID.DrawingID)
                                    {
                                        toDelete.Add(node);

                                        sb.AppendLine(string.Format("Removed Jump Node: Start Text DrawingID ({0}) is different from Start Wire DrawingID ({1}) on {2} {3}", jump.StartTextID.DrawingID, jump.StartWireID.DrawingID, dd.Name, node.Product.Basepoint.ToString()));
                                    }
                                    else if (jump.EndTextID.DrawingID != jump.EndWireID.DrawingID)
                                    {
                                        toDelete.Add(node);

                                        sb.AppendLine(string.Format("Removed Jump Node: End Text DrawingID ({0}) is different from End Wire DrawingID ({1}) on {2} {3}", jump.EndTextID.DrawingID, jump.EndWireID.DrawingID, dd.Name, node.Product.Basepoint.ToString()));
                                    }
                                    else if (jump.StartWireID.DrawingID != jump.EndWireID.DrawingID)
                                    {
                                        // Reached only when each end's text and wire share a
                                        // drawing, so all four references are then on one drawing.
                                        toDelete.Add(node);

                                        sb.AppendLine(string.Format("Removed Jump Node: Start DrawingID ({0}) is different from End DrawingID ({1}) on {2} {3}", jump.StartWireID.DrawingID, jump.EndWireID.DrawingID, dd.Name, node.Product.Basepoint.ToString()));
                                    }
                                    else if (jump.DrawingID != jump.StartWireID.DrawingID)
                                    {
                                        // A jump node on a symbol-group drawing is accepted when
                                        // the group's insert lies on the wires' drawing. Example:
                                        // jump on drawing 7, group inserted on drawing 3, wires on
                                        // drawing 3, so found is true.
                                        bool found = false;

                                        var sym = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(jump.DrawingID);
                                        if (sym != null)
                                        {
                                            var dd2 = sym.GetInsertForDrawingID(jump.DrawingID);
                                            if (dd2.Value.DrawingID == jump.StartWireID.DrawingID)
                                            {
                                                found = true;
                                            }
                                        }

                                        if (!found)
                                        {
                                            toDelete.Add(node);

                                            // EndWireID.DrawingID equals StartWireID.DrawingID
                                            // here, because the previous branch did not match.
                                            sb.AppendLine(string.Format("Removed Jump Node: Node DrawingID ({0}) is different from Start/End DrawingID ({1}) on {2} {3}", jump.DrawingID, jump.EndWireID.DrawingID, dd.Name, node.Product.Basepoint.ToString()));
                                        }
                                    }
                                    else
                                    {
                                        bool found = false;
                                        // nodeWires holds only IConnectable entities already
                                        // carrying this node's connection ID. An entity is
                                        // therefore found only if it is IConnectable, including
                                        // the text references, and the ConnectionID comparison
                                        // repeats that condition against jump.ID.
                                        Entity start = nodeWires.FirstOrDefault(x => x.ID == jump.StartWireID.EntityID);
                                        if (start != null)
                                        {
                                            var wire = start as IConnectable;
                                            if (wire != null && wire.ConnectionID == jump.ID)
                                            {
                                                found = true;
                                            }
                                        }

                                        if (!found)
                                        {
                                            toDelete.Add(node);

                                            sb.AppendLine(string.Format("Removed Jump Node: Failed to Find Start Wire on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                        }
                                        else
                                        {
                                            // Each later lookup runs only after the previous one
                                            // succeeded, so only the first missing reference is
                                            // reported.
                                            found = false;
                                            Entity startText = nodeWires.FirstOrDefault(x => x.ID == jump.StartTextID.EntityID);
                                            if (startText != null)
                                            {
                                                var wire = startText as IConnectable;
                                                if (wire != null && wire.ConnectionID == jump.ID)
                                                {
                                                    found = true;
                                                }
                                            }

                                            if (!found)
                                            {
                                                toDelete.Add(node);

                                                sb.AppendLine(string.Format("Removed Jump Node: Failed to Find Start Text on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                            }
                                            else
                                            {
                                                found = false;
                                                Entity endWire = nodeWires.FirstOrDefault(x => x.ID == jump.EndWireID.EntityID);
                                                if (endWire != null)
                                                {
                                                    var wire = endWire as IConnectable;
                                                    if (wire != null && wire.ConnectionID == jump.ID)
                                                    {
                                                        found = true;
                                                    }
                                                }

                                                if (!found)
                                                {
                                                    toDelete.Add(node);

                                                    sb.AppendLine(string.Format("Removed Jump Node: Failed to Find End Wire on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                                }
                                                else
                                                {
                                                    found = false;
                                                    Entity endText = nodeWires.FirstOrDefault(x => x.ID == jump.EndTextID.EntityID);
                                                    if (endText != null)
                                                    {
                                                        var wire = endText as IConnectable;
                                                        if (wire != null && wire.ConnectionID == jump.ID)
                                                        {
                                                            found = true;
                                                        }
                                                    }

                                                    if (!found)
                                                    {
                                                        toDelete.Add(node);

                                                        sb.AppendLine(string.Format("Removed Jump Node: Failed to Find End Text on {0} {1}", dd.Name, node.Product.Basepoint.ToString()));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no drawing there is no entity manager, so no entities are removed; the
                    // children are still visited below.
                    toDelete.Add(node);
                    sb.AppendLine(string.Format("Removed connection node: drawing does not exist"));
                }

                // Children are visited whatever happened to this node. When this node is marked
                // for deletion and its drawing exists, each child's IConnectable entities are
                // removed before the child is checked. The child's own checks then find no such
                // wires.
                if (node.HasChildren)
                {
                    foreach (ConnectionNode c in node.Children)
                    {
                        // A promoted node is not in toDelete, so its children keep their wires.
                        if (dd != null && toDelete.Contains(node))
                        {
                            var entities = dd.EntMgr.GetEntitiesByConnectionID(c.ID).Where(x => x is IConnectable).ToArray();
                            if (entities != null && entities.Count() > 0)
                            {
                                dd.EntMgr.RemoveEntities(entities);
                            }
                        }

                        CleanupDeletedNodes(c, ref toDelete, ref toMakeTopLevel, ref sb);
                    }
                }
            }
            else if (node != null && node.Product == null)
            {
                // A node with no product is deleted without visiting its children.
                toDelete.Add(node);
                sb.AppendLine(string.Format("Removed node: No Product"));
            }
        }

        /// <summary>
        /// Walks the subtree and calls RebuildWire for each node whose insert exists on its drawing
        /// while its positive WireID no longer resolves there. Unlike the cleanup, this check has
        /// no symbol-group fallback. Recursion continues past nodes whose drawing is missing, but a
        /// node with no Product ends the walk for its subtree.
        /// </summary>
        private void RebuildMissingWires(ConnectionNode node, ref StringBuilder sb)
        {
            if (node != null && node.Product != null)
            {
                var dd = IXRARIX.Project.Project.Instance.GetDrawingData(node.DrawingID);

                if (dd != null)
                {
                    if (dd.EntMgr.GetEntity(node.Product.ID) != null && node.WireID > 0 && dd.EntMgr.GetEntity(node.WireID) == null)
                    {
                        RebuildWire(node, dd.EntMgr);

                        // One message is logged per rebuilt wire, naming the drawing.
                        sb.AppendLine(string.Format("Rebuilt missing wire {0}", dd.Name));
                    }
                }

                if (node.HasChildren)
                {
                    foreach (ConnectionNode c in node.Children)
                    {
                        RebuildMissingWires(c, ref sb);
                    }
                }
            }
        }

        /// <summary>
        /// Visits only the nodes listed directly in ConnectionTree, with no recursion into
        /// children. For each one it removes every entity carrying that node's connection ID on the
        /// node's drawing, with no IConnectable filter. Totals are summed per drawing name.
        /// Example: two nodes on drawings named "A" with 3 and 0 entities produce a single line
        /// reporting 3. A total of zero writes nothing, so the result can be an empty string.
        /// </summary>
        private string RemoveBridgeTagsOnTopLevel()
        {
            StringBuilder sb = new StringBuilder();

            Dictionary<string, int> counts = new Dictionary<string, int>();

            foreach (ConnectionNode c in ConnectionTree)
            {
                var dd = IXRARIX.Project.Project.Instance.GetDrawingData(c.DrawingID);
                if (dd != null)
                {
                    var toDelete = dd.EntMgr.GetEntitiesByConnectionID(c.ID);
                    dd.EntMgr.RemoveEntities(toDelete);

                    if (!counts.ContainsKey(dd.Name))
                        counts[dd.Name] = 0;

                    // The dictionary is keyed by Name, so drawings that share a name are reported
                    // as one total.
                    counts[dd.Name] += toDelete.Count();
                }
            }

            foreach (KeyValuePair<string, int> kvp in counts)
            {
                if (kvp.Value > 0)
                    sb.AppendLine(string.Format("Removed {0} bridge tags that referenced broken connections on {1}", kvp.Value, kvp.Key));
            }

            return sb.ToString();
        }

        /// <summary>
        /// For each layout or symbol-group drawing, every IConnectable wire with a positive
        /// ConnectionID is kept only when FindNode resolves that ID and the node is linked to this
        /// drawing. Wires with a ConnectionID of zero or less are never touched. Each drawing's
        /// deletions are collected during the scan and removed in one call afterwards, with one
        /// message per drawing.
        /// </summary>
        private string CleanupWiresThatReferenceDeadConnections()
        {
            StringBuilder sb = new StringBuilder();
            var drawings = IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();

            foreach (var dd in drawings)
            {
                List<Entity> wiresToDelete = new List<Entity>();

                foreach (var wire in dd.EntMgr.GetAllWires())
                {
                    if (wire is IConnectable)
                    {
                        IConnectable c = (IConnectable)wire;

                        // A ConnectionID of zero or less is treated as "not connected", and such a
                        // wire is left as is.
                        if (c.ConnectionID > 0)
                        {
                            // check if the node still exists and, if it is on another drawing, whether the wire references a parent or child node on this drawing.
                            ConnectionNode conNode = FindNode(null, c.ConnectionID);
                            if (conNode != null)
                            {
                                // A node on another drawing still counts as linked when one of
                                // these holds: its symbol group is inserted here, its parent is
                                // here or in a group inserted here, or any child is here or in a
                                // group inserted here. Example: a wire on drawing 3 whose node is
                                // on drawing 9 with its parent on drawing 3 is kept.
                                if (conNode.DrawingID != dd.ID)
                                {
                                    bool found = false;

                                    var sg = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(conNode.DrawingID);
                                    if (sg != null)
                                    {
                                        var di = sg.GetInsertForDrawingID(conNode.DrawingID);
                                        if (di.Value.DrawingID == dd.ID)
                                        {
                                            found = true;
                                        }
                                    }

                                    if (!found)
                                    {
                                        // The parent and child checks run only if the node's own
                                        // group insert did not match. The child loop also runs
                                        // when the parent check has already set found.
                                        if (conNode.Parent != null)
                                        {
                                            if (conNode.Parent.DrawingID == dd.ID)
                                            {
                                                found = true;
                                            }
                                            else
                                            {
                                                var sg2 = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(conNode.Parent.DrawingID);

                                                if (sg2 != null)
                                                {
                                                    var di2 = sg2.GetInsertForDrawingID(conNode.Parent.DrawingID);
                                                    if (di2.Value.DrawingID == dd.ID)
                                                    {
                                                        found = true;
                                                    }
                                                }
                                            }
                                        }

                                        foreach (ConnectionNode cc in conNode.Children)
                                        {
                                            if (cc.DrawingID == dd.ID)
                                            {
                                                found = true;
                                                break;
                                            }
                                            else
                                            {
                                                var sg2 = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(cc.DrawingID);

                                                if (sg2 != null)
                                                {
                                                    var di2 = sg2.GetInsertForDrawingID(cc.DrawingID);
                                                    if (di2.Value.DrawingID == dd.ID)
                                                    {
                                                        found = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (!found)
                                    {
                                        // Clearing conNode sends an unlinked node down the same
                                        // deletion path as one that was never found.
                                        conNode = null;
                                    }
                                }
                            }

                            if (conNode == null)
                            {
                                wiresToDelete.Add(wire);
                            }
                        }
                    }
                }

                // A drawing with nothing to delete logs no message.
                if (wiresToDelete.Count > 0)
                {
                    dd.EntMgr.RemoveEntities(wiresToDelete);
                    sb.AppendLine(string.Format("Removed {0} wire(s) on {1}: connection does not exist in connection data", wiresToDelete.Count(), dd.Name));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Depth-first over the list and every descendant. A node matches through its Parent
        /// object's ID or, failing that, through its stored ParentID, so a node whose Parent is
        /// null or points elsewhere still matches on ParentID. Matches are appended to the caller's
        /// list, which is not cleared first, and the children of a matching node are searched too.
        /// </summary>
        private void FindReferencesToParent(List<ConnectionNode> nodes, int parentID, ref List<ConnectionNode> referenceParent)
        {
            foreach (ConnectionNode c in nodes)
            {
                if (c.Parent != null && c.Parent.ID == parentID)
                {
                    referenceParent.Add(c);
                }
                else if (c.ParentID == parentID)
                {
                    referenceParent.Add(c);
                }

                if (c.HasChildren)
                {
                    FindReferencesToParent(c.Children, parentID, ref referenceParent);

                }
            }
        }
    }
}
