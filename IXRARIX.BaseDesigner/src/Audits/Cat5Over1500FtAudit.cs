/*
 * Flags CAT5 runs whose accumulated wire length passes a fixed limit. PerformAudit picks each node
 * in the connection tree that uses the default wire type and has children. From each one,
 * CheckCat5LengthWalk descends depth-first through children on that same wire type, adding each
 * node's wire length and recording the devices passed, grouped by drawing ID. A bridge ends the
 * current run and starts fresh zero-length runs below it, each seeded with the bridge itself.
 */
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class Cat5Over1500FtAudit : Audit
    {
        public Cat5Over1500FtAudit()
        {
            DisplayName = $"CAT5 Over {Distance} Audit";
            Description = $"Check for CAT5 runs that are over {Distance}.";

            canIgnore = false;

            requiresConnections = true;
        }

        /// <summary>
        /// Only the label changes with the project's units: metric shows "450 M", and imperial or
        /// missing units show "1500 FT".
        /// </summary>
        private string Distance => (IXRARIX.Project.Project.Instance.Units != null && !IXRARIX.Project.Project.Instance.Units.IsImperial) ? "450 M" : "1500 FT";

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            Product defaultWireType = null;
            // GetDefaultWireType(true) supplies the wire treated as CAT5; if none is found the ID
            // stays 0 for the comparisons below.
            defaultWireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            int Cat5wireID = 0;
            if (defaultWireType != null)
            {
                Cat5wireID = defaultWireType.ID;
            }

            List<ConnectionNode> startnodes = new List<ConnectionNode>();

            foreach (ConnectionNode conNode in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                if (conNode.WireTypeID == Cat5wireID && conNode.HasChildren) {
                    //we've found a start node for a wire run
                    startnodes.Add(conNode);
                }
            }

            if (startnodes.Count > 0)
            {
                foreach (ConnectionNode startnode in startnodes)
                {
                    // Each start node gets its own run map keyed by drawing ID, pre-seeded with an
                    // empty list for the start node's drawing; the walk then adds the start node
                    // itself.
                    Dictionary<int, List<Entity>> cat5_one_run = new Dictionary<int, List<Entity>>();

                    List<Entity> dList = new List<Entity>();
                    cat5_one_run[startnode.DrawingID] = dList;

                    CheckCat5LengthWalk(AuditMgr, 0, Cat5wireID, startnode, ref cat5_one_run);
                }
            }
        }

        /// <summary>
        /// cat5_run maps a drawing ID to the devices already walked on this run in that drawing, so
        /// a run spanning drawings yields one message per drawing. Example: wire lengths of 600,
        /// 500 and 500 below a start node sum to 600, then 1100, then 1600, so the warning fires at
        /// the third device.
        /// </summary>
        private void CheckCat5LengthWalk(AuditManager AuditMgr, double cur_length, int Cat5wireID, ConnectionNode cur_node, 
            ref Dictionary<int, List<Entity>> cat5_run)
        {
            // A node whose product isn't in the schedule ends the walk on that branch without a
            // message.
            Product pr = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(cur_node.Product.ProductID);

            if (pr != null)
            {
                // On a bridge, the run passed in is dropped and the bridge's own wire length is
                // not added; each CAT5 child starts a new run at length 0 holding the bridge. A
                // bridge without children falls to the else branch and is treated as an ordinary
                // device.
                if (pr.IsBridge() && cur_node.HasChildren)
                {
                    foreach (ConnectionNode child_node in cur_node.Children)
                    {
                        if (child_node.WireTypeID == Cat5wireID)
                        {
                            Dictionary<int, List<Entity>> new_cat5_run = new Dictionary<int, List<Entity>>();

                            List<Entity> dList = new List<Entity>();
                            dList.Add(cur_node.Product);

                            new_cat5_run[cur_node.DrawingID] = dList;

                            CheckCat5LengthWalk(AuditMgr, 0, Cat5wireID, child_node, ref new_cat5_run);
                        }
                    }
                }
                else
                {
                    // A node with no parent has no incoming wire, so a run from a root starts at
                    // length 0.
                    if (cur_node.Parent != null)
                    {
                        cur_length += AuditMgr.ConnectionMgr.GetWireLength(cur_node, true, false);
                    }

                    if (cat5_run.Keys.Contains(cur_node.DrawingID))
                    {
                        cat5_run[cur_node.DrawingID].Add(cur_node.Product);
                    }
                    else
                    {
                        List<Entity> dList = new List<Entity>();
                        dList.Add(cur_node.Product);

                        cat5_run[cur_node.DrawingID] = dList;
                    }

                    // The limit is always 1500 in the units GetWireLength returns, whatever the
                    // Distance label shows. After the warning the walk stops down this branch.
                    // Each sibling branch walks its own copy of the run, so it reports only the
                    // devices above it and on its own path.
                    if (cur_length > 1500)
                    {
                        foreach (int key in cat5_run.Keys)
                        {
                            AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), $"CAT5 length is over {Distance}.", key, cat5_run[key]);
                            message.Type = AuditMessage.MessageType.Warning;
                            message.Description = $"CAT5 over {Distance}.";
                            this.AddQuickFix(message);

                            Messages.Add(message);
                        }
                        return;
                    }

                    if (cur_node.HasChildren)
                    {
                        foreach (ConnectionNode child_node in cur_node.Children)
                        {
                            if (child_node.WireTypeID == Cat5wireID)
                            {
                                Dictionary<int, List<Entity>> branch_run = cat5_run.ToDictionary(kv => kv.Key, kv => new List<Entity>(kv.Value));
                                CheckCat5LengthWalk(AuditMgr, cur_length, Cat5wireID, child_node, ref branch_run);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The quick fix only shows text naming the same limit label.
        /// </summary>
        private void AddQuickFix(AuditMessage msg)
        {
            AuditQuickFix f = new AuditQuickFix($"CAT5 cables should never exceed {Distance} in length", msg, AuditQuickFix.FixType.MessageOnly);
            msg.AuditQuickFixes.Add(f);
        }
    }
}
