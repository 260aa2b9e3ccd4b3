/*
 * Flags Ethernet and PoE connection runs that reach the same insert twice. PerformAudit starts a
 * walk from each Ethernet or PoE node whose ID has not been recorded. ExploreRun goes down through
 * children, ClimbRun goes up to a parent and into its other branches, and each node also hops to
 * the same product's node on the other wire type. Each walk records the inserts it reaches per
 * drawing in a RunInfo, and reaching one again sets hasLoop. The searched-root set and both wire
 * IDs are fields reset at the start of PerformAudit and shared by these methods during the pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Drawing;
using Newtonsoft.Json;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Project;
using Product = IXRARIX.BaseDesigner.Information.Product;

namespace IXRARIX.BaseDesigner.Audits
{
    public class EthernetLoopAudit : Audit
    {
        /// <summary>
        /// IDs of root nodes reached so far. PerformAudit skips start nodes with a recorded ID, and
        /// the wire-type hop skips trees whose root is recorded.
        /// </summary>
        private HashSet<int> searchedStartNodes;
        private int ethernetWireID;
        private int poeWireID;

        public EthernetLoopAudit()
        {
            DisplayName = "Ethernet/PoE Loop Audit";
            Description = "Check that that users have not created a loop using the Ethernet and PoE cables.";
            canIgnore = true;
            requiresConnections = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // These stay -1 when the schedule has no such wire.
            ethernetWireID = -1;
            poeWireID = -1;
            Product cat5Wire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.CAT5Ethernet);
            if (cat5Wire != null)
            {
                ethernetWireID = cat5Wire.ID;
            }
            Product poeWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.POE);
            if (poeWire != null)
            {
                poeWireID = poeWire.ID;
            }

            HashSet<RunInfo> runs = new HashSet<RunInfo>();
            searchedStartNodes = new HashSet<int>();
            foreach (ConnectionNode node in IXRARIX.Project.Project.Instance.Connections.ConnectionTree)
            {
                if (!searchedStartNodes.Contains(node.ID))
                {
                    if (node.WireTypeID == ethernetWireID || node.WireTypeID == poeWireID)
                    {
                        RunInfo runInfo = new RunInfo();
                        ExploreRun(node, runInfo);
                        runs.Add(runInfo);
                    }
                }
            }
            foreach (RunInfo rinfo in runs)
            {
                if (rinfo.hasLoop)
                {
                    // A looped run gets one warning per drawing, listing that drawing's inserts in
                    // the run.
                    foreach (int drawID in rinfo.inserts.Keys)
                    {
                        AuditMessage am = new AuditMessage(this, AuditMgr.IDs.GetNewID(),
                            "Cannot create a connection loop using Ethernet and POE wire types.",
                                drawID, rinfo.inserts[drawID].ToList<Entity>());
                        am.Description = "Ethernet and POE Loop";
                        am.Type = AuditMessage.MessageType.Warning;
                        Messages.Add(am);
                    }
                }
            }
        }

        private class RunInfo
        {
            public bool hasLoop = false;
            public Dictionary<int, HashSet<Entity>> inserts = new Dictionary<int, HashSet<Entity>>();  // mapping of drawing id to all inserts
            /// <summary>
            /// Matches by entity ID within one drawing, so the same product insert reached by two
            /// paths, or through both wire types, counts as a revisit.
            /// </summary>
            public bool HasInsert(int drawID, int insertID)
            {
                if (inserts.ContainsKey(drawID))
                {
                    foreach (Entity existingInsert in inserts[drawID])
                    {
                        if (existingInsert.ID == insertID)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Follows Parent links recursively up to the root; used to name the tree that the
        /// other-wire node belongs to.
        /// </summary>
        private ConnectionNode GetTopParent(ConnectionNode node)
        {
            if (node == null)
            {
                return null;
            }
            if (node.Parent == null)
            {
                return node;
            }
            return GetTopParent(node.Parent);
        }

        /// <summary>
        /// Climbs to the parent of the given node, then goes down the parent's other branches.
        /// </summary>
        private void ClimbRun(ConnectionNode node, RunInfo run)
        {
            ConnectionNode parent = node.Parent;
            if (parent == null)
            {
                return;
            }
            // The parent is visited with goingDown false, so its children, including node, are not
            // walked again; the siblings are then walked downward.
            ExploreRun(parent, run, false);
            foreach (ConnectionNode sibling in parent.Children)
            {
                if (sibling != node)
                {
                    ExploreRun(sibling, run);
                }
            }
        }

        private void ExploreRun(ConnectionNode node, RunInfo run, bool goingDown = true)
        {
            if (node == null)
            {
                return;
            }

            // An insert already in the run means a second path leads to it, which is the loop;
            // this branch of the walk stops here.
            if (run.HasInsert(node.DrawingID, node.Product.ID))
            {
                run.hasLoop = true;
                return;
            }
            else 
            {
                if (!run.inserts.ContainsKey(node.DrawingID))
                {
                    run.inserts.Add(node.DrawingID, new HashSet<Entity>());
                }
                run.inserts[node.DrawingID].Add(node.Product);
                if (node.Parent == null)
                {
                    searchedStartNodes.Add(node.ID);
                    // Climbing to a root ends here, before the other-wire lookup below.
                    if (!goingDown)
                    {
                        return;
                    }
                }
                // When climbing, the search goes on to the parent and the other branches below it;
                // it does not go into the children again.
                if (!goingDown)
                {
                    ClimbRun(node, run);
                }
            }
            if (goingDown)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    ExploreRun(child, run);
                }
            }
            // Hops to the same product's node on the other wire type, Ethernet to PoE or back.
            // Only that node's children and its upward path are walked, since the product is
            // already in the run and visiting it again would count as a loop. The hop is skipped
            // when that tree's root has already been searched.
            ConnectionNode nodeWithOtherWireType = IXRARIX.Project.Project.Instance.Connections.FindProductNode(node.Product.ID, node.DrawingID, 
                node.WireTypeID == ethernetWireID ? poeWireID : ethernetWireID);
            if (nodeWithOtherWireType != null)
            {
                ConnectionNode topParent = GetTopParent(nodeWithOtherWireType);
                if (!searchedStartNodes.Contains(topParent.ID))
                {
                    foreach (ConnectionNode child in nodeWithOtherWireType.Children)
                    {
                        ExploreRun(child, run);
                    }
                    ClimbRun(nodeWithOtherWireType, run);
                }
            }
        }
    }
}
