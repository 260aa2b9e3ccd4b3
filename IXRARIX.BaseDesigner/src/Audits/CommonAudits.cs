/*
 * Two connection-tree audits. CriticalDeviceAudit walks every run on the default wire from its
 * root and cuts it into segments at network-level products and Cat5 isolators. Within each segment
 * it sorts luminaires and relay controls into critical and non-critical groups and sets other
 * devices aside. It then reports, per drawing, mixed segments, all-critical segments fed straight
 * from a network-level product, and other devices left on the non-critical side of a critical
 * neighbour. DMX32DeviceLimitAudit walks each DMX run by path depth and reports, per run and
 * drawing, every device deeper than 32, with a fix that erases a flagged device's link to its
 * parent.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class CriticalDeviceAudit : Audit
    {
        /// <summary>
        /// Each map is keyed by drawing ID and holds at most one message per drawing for its
        /// category; every later matching insert on that drawing is appended to that same message
        /// instead of creating a new one.
        /// </summary>
        Dictionary<int, AuditMessage> nonIsolatedAudits = new Dictionary<int, AuditMessage>();
        Dictionary<int, AuditMessage> networkedCriticalAudits = new Dictionary<int, AuditMessage>();
        Dictionary<int, AuditMessage> switchOrSensorInNonCriticalSection = new Dictionary<int, AuditMessage>();

        /// <summary>
        /// Counts the nodes CriticalWalk accepts, meaning nodes with a known product; PerformAudit
        /// does not reset it, so it keeps growing across runs.
        /// </summary>
        int visitedCount = 0;
        public CriticalDeviceAudit()
        {
            DisplayName = "Critical Device Audit";
            Description = "Check that critical devices are properly isolated from non-critical devices.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            // Fresh maps keep messages built in an earlier run out of this one.
            nonIsolatedAudits = new Dictionary<int, AuditMessage>();
            networkedCriticalAudits = new Dictionary<int, AuditMessage>();
            switchOrSensorInNonCriticalSection = new Dictionary<int, AuditMessage>();


            // Only roots wired with this wire type are walked; a root on any other wire type is
            // skipped together with everything below it.
            Product DefaultWire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            // CriticalWalk fills this list in creation order and links segments on either side of
            // an isolator through previousSegment and nextSegment.
            List<WalkSegment> segments = new List<WalkSegment>();
            foreach (var conn in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                if (conn.WireTypeID == DefaultWire.ID)
                {
                    CriticalWalk(conn, ref segments);
                }

            }

            for (int i = 0; i < segments.Count; i++)
            {
                // A segment that holds both critical and non-critical luminaires or relays has no
                // isolator between them, so every one of its inserts, critical or not, is listed
                // under its drawing.
                if (segments[i].critNodes.Count > 0 && segments[i].nonCritNodes.Count > 0)
                {
                    foreach (int drawingID in segments[i].insertsByDrawing.Keys)
                    {
                        if (!nonIsolatedAudits.ContainsKey(drawingID))
                        {
                            nonIsolatedAudits.Add(drawingID, new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cannot have critical and non-critical devices in the same run without using an ISO cable between them.", drawingID, new List<Entity>()));
                            nonIsolatedAudits[drawingID].Description = "Critical Not Isolated";
                        }
                        nonIsolatedAudits[drawingID].Entities.AddRange(segments[i].insertsByDrawing[drawingID]);
                    }
                }
                else if (segments[i].critNodes.Count > 0)
                {
                    // A segment only starts at the walked root or below a network-level product or
                    // isolator, so this parent is the node that closed the previous segment. Only
                    // an all-critical segment whose parent is network-level is reported; one
                    // opened by a product that is not network-level passes.
                    if (segments[i].startingNode.Parent != null)
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(segments[i].startingNode.Parent.Product.ProductID);
                        if (prod != null && prod.IsNetworkLevel())
                        {
                            foreach (int drawingID in segments[i].insertsByDrawing.Keys)
                            {
                                if (!networkedCriticalAudits.ContainsKey(drawingID))
                                {
                                    networkedCriticalAudits.Add(drawingID, new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cannot connect runs with critical devices directly to the network without using an ISO cable.", drawingID, new List<Entity>()));
                                    networkedCriticalAudits[drawingID].Description = "Critical Networked";
                                }
                                networkedCriticalAudits[drawingID].Entities.AddRange(segments[i].insertsByDrawing[drawingID]);
                            }
                        }
                    }

                }
                // A segment with only critical devices also has its neighbour checked, so this is
                // not part of the chain above; a mixed segment is already reported as not isolated.
                if (segments[i].nextSegment != null && (segments[i].critNodes.Count == 0 || segments[i].nonCritNodes.Count == 0))
                {
                    //if current segment and next segment dont have criticals, then ignore
                    if (segments[i].nonCritNodes.Count > 0 && segments[i].otherInsertsByDrawing.Count > 0 && segments[i].nextSegment.critNodes.Count > 0)
                    {
                        // This segment has non-critical nodes and, since mixed segments are
                        // excluded above, no critical ones, while the next segment has criticals;
                        // the switches and sensors found here are reported.
                        foreach (int drawingID in segments[i].otherInsertsByDrawing.Keys)
                        {
                            if (!switchOrSensorInNonCriticalSection.ContainsKey(drawingID))
                            {
                                switchOrSensorInNonCriticalSection.Add(drawingID, new AuditMessage(this, AuditMgr.IDs.GetNewID(), "These devices should be grouped with the critical luminaires or relays, not the non-critical ones.", drawingID, new List<Entity>()));
                                switchOrSensorInNonCriticalSection[drawingID].Description = "Devices Should Be With Criticals";
                            }
                            switchOrSensorInNonCriticalSection[drawingID].Entities.AddRange(segments[i].otherInsertsByDrawing[drawingID]);
                        }
                    }
                    else if (segments[i].nextSegment.nonCritNodes.Count > 0 && segments[i].nextSegment.otherInsertsByDrawing.Count > 0 && segments[i].critNodes.Count > 0)
                    {
                        // Mirror case: this segment is all-critical and the next one is
                        // non-critical with other devices, so the next segment's devices are
                        // reported instead. A segment holding only other devices matches neither
                        // case.
                        foreach (int drawingID in segments[i].nextSegment.otherInsertsByDrawing.Keys)
                        {
                            if (!switchOrSensorInNonCriticalSection.ContainsKey(drawingID))
                            {
                                switchOrSensorInNonCriticalSection.Add(drawingID, new AuditMessage(this, AuditMgr.IDs.GetNewID(), "These devices should be grouped with the critical luminaires or relays, not the non-critical ones.", drawingID, new List<Entity>()));
                                switchOrSensorInNonCriticalSection[drawingID].Description = "Devices Should Be With Criticals";
                            }
                            switchOrSensorInNonCriticalSection[drawingID].Entities.AddRange(segments[i].nextSegment.otherInsertsByDrawing[drawingID]);
                        }
                    }
                }
            }
            // Not-isolated messages are added first, then networked ones, then misplaced devices,
            // each group in its map's enumeration order.
            foreach (AuditMessage msg in nonIsolatedAudits.Values.Concat(networkedCriticalAudits.Values).Concat(switchOrSensorInNonCriticalSection.Values))
            {
                Messages.Add(msg);
            }
            // The messages already hold their own entity lists, filled with AddRange, so the
            // segments can be dropped here.
            segments.Clear();
        }


        /// <summary>
        /// Recursive walk through the connection tree
        /// </summary>
        /// <param name="node"></param>
        /// <param name="segments"></param>
        /// <param name="curSegment"></param>
        /// <param name="prevSegment"></param>
        public void CriticalWalk(ConnectionNode node, ref List<WalkSegment> segments, WalkSegment curSegment = null, WalkSegment prevSegment = null)
        {
            // A null node, a node without a product insert, or one whose product is not in the
            // schedule ends the walk at that point, and its children are never visited.
            if (node == null)
                return;
            if (node.Product == null)
                return;
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (prod == null)
                return;
            visitedCount++;
            // Network-level products and Cat5 isolators belong to no segment. They close the
            // current segment, which becomes prevSegment for whatever starts below. Two such nodes
            // in a row leave prevSegment null, so the segment after them has no link back.
            if (prod.IsNetworkLevel() || prod.IsCat5Isolator())
            {
                prevSegment = curSegment;
                curSegment = null;
            }
            else
            {
                // A segment is created at the first ordinary node below an isolator or at the
                // root, and descendants receive the same object, so one segment collects a whole
                // subtree up to the next isolator. When an isolator has several branches, each
                // starts its own segment, and the one created last is left as
                // prevSegment.nextSegment.
                if (curSegment == null)
                {
                    curSegment = new WalkSegment(node);
                    curSegment.previousSegment = prevSegment;
                    if (prevSegment != null)
                    {
                        prevSegment.nextSegment = curSegment;
                    }
                    segments.Add(curSegment);
                }
                
                // Luminaires and relay-capable controls are the only devices classed as critical
                // or non-critical. Any other product goes to otherInsertsByDrawing and is used
                // only by the neighbour check.
                if (prod.Type == Product.ObjectType.Luminaire || (prod.Type == Product.ObjectType.Control && prod.HasRelayProperty()))
                {
                    if (prod.IsCritical)
                    {
                        curSegment.critNodes.Add(node);
                    }
                    else
                    {
                        curSegment.nonCritNodes.Add(node);
                    }

                    if (!curSegment.insertsByDrawing.ContainsKey(node.DrawingID))
                    {
                        curSegment.insertsByDrawing.Add(node.DrawingID, new List<ProductInsert>());
                    }
                    curSegment.insertsByDrawing[node.DrawingID].Add(node.Product);
                }
                else
                {
                    if (!curSegment.otherInsertsByDrawing.ContainsKey(node.DrawingID))
                    {
                        curSegment.otherInsertsByDrawing.Add(node.DrawingID, new List<ProductInsert>());
                    }
                    curSegment.otherInsertsByDrawing[node.DrawingID].Add(node.Product);
                }
            }
            // Each child receives this call's segment pair by value, so an isolator further down
            // one branch does not close the segment for this node's other children.
            foreach (ConnectionNode child in node.Children)
            {
                CriticalWalk(child, ref segments, curSegment, prevSegment);
            }
        }

        /// <summary>
        /// One stretch of a run between isolating products, holding its devices sorted by
        /// criticality and grouped by drawing ID for reporting.
        /// </summary>
        public class WalkSegment
        {
            public WalkSegment previousSegment;
            public WalkSegment nextSegment;
            public ConnectionNode startingNode;
            public List<ConnectionNode> critNodes = new List<ConnectionNode>();
            public List<ConnectionNode> nonCritNodes = new List<ConnectionNode>();
            
            public Dictionary<int, List<ProductInsert>> insertsByDrawing = new Dictionary<int, List<ProductInsert>>();
            public Dictionary<int, List<ProductInsert>> otherInsertsByDrawing = new Dictionary<int, List<ProductInsert>>();


            public WalkSegment(ConnectionNode StartingNode)
            {
                startingNode = StartingNode;
            }

            /// <summary>
            /// Nulls every reference, including the neighbour links; afterwards the lists are null,
            /// so any further use of the segment throws.
            /// </summary>
            public void Deref()
            {
                previousSegment = null;
                nextSegment = null;
                startingNode = null;
                critNodes = null;
                nonCritNodes = null;
                insertsByDrawing = null;
                otherInsertsByDrawing = null;
            }
        }
    }

    public class DMX32DeviceLimitAudit : Audit
    {
        public DMX32DeviceLimitAudit()
        {
            DisplayName = "DMX 32 Device Limit Audit";
            Description = "Check that the number of connected devices on a DMX run does not exceed 32.";
            canIgnore = true;
            requiresConnections = true;
            requiresNlight = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Without a DMX wire in the product schedule the audit adds no messages.
            Product DMXWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DMX);
            if(DMXWire == null)
            {
                return;
            }
            foreach (var conn in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                // Rebuilt for each root, so messages are grouped per run as well as per drawing.
                List<ConnectionNode> beyondLimit = new List<ConnectionNode>();
                if (conn.WireTypeID == DMXWire.ID)
                {
                    // The root counts as depth 1, so the first node flagged is at depth 33.
                    walkTree(1, conn, beyondLimit);
                }
                if (beyondLimit.Count > 0)
                {

                    // OrderBy is stable and groups each drawing's nodes together, so a new message
                    // starts exactly when the drawing ID changes. Example: nodes on drawings 4, 2
                    // and 4 are ordered 2, 4, 4 and produce two messages.
                    IOrderedEnumerable<ConnectionNode> insertByDrawing = beyondLimit.OrderBy(x => x.DrawingID);
                    int curDrawingID = -1;
                    AuditMessage msg = null;
                    foreach (ConnectionNode node in insertByDrawing)
                    {
                        //make new audit message for new drawing id
                        if (curDrawingID != node.DrawingID)
                        {
                            curDrawingID = node.DrawingID;
                            msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "DMX Run Depth", node.DrawingID, new List<Entity>());
                            msg.Description = "More than 32 DMX Devices";
                            Messages.Add(msg);
                            // The quick fix is attached only for the first node of each drawing in
                            // this order.
                            AddQuickFix(msg, node);
                        }
                        if (msg != null && node.Product != null)
                        {
                            msg.Entities.Add(node.Product);
                        }
                           
                    }
                }
                    
            }
        }

        /// <summary>
        /// Recursive Tree walk for DMX count
        /// </summary>
        /// <param name="currentCount">Current count of DMX iso depth</param>
        /// <param name="node">Node to check or walk next nodes</param>
        /// <param name="beyondLimit">List of nodes that are beyond the limit of 32</param>
        private void walkTree(int currentCount, ConnectionNode node, List<ConnectionNode> beyondLimit)
        {
            // Depth is counted along one path, not across the whole run. A root with 40 direct
            // children puts each child at depth 2, so none is flagged, while a single chain of 35
            // nodes flags those at depths 33, 34 and 35. Nodes without a product are not flagged
            // but still add depth below them.
            if (currentCount > 32 && node.Product != null) //We want to note all out of spec products online, and need to exclude DMX connection points
            {
                beyondLimit.Add(node);
            }
            currentCount++;
            foreach (ConnectionNode child in node.Children)
            {
                walkTree(currentCount, child, beyondLimit);
            }
        }

        /// <summary>
        /// Adds a quick fix that erases the connection between the node and its parent.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="node"></param>
        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            // A node without a parent gets no fix; flagged nodes sit at depth 33 or more, so they
            // normally have one.
            if (node.Parent != null)
            {
                AuditQuickFix.AddEraseConnectionFixForNode(msg, node, node.Parent.Product, node.DrawingID);
            }           
        }
    }
}
