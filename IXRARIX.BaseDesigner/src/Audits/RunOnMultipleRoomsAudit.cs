/*
 * Warns when a run of non-network devices on the default wire type spans more than one room. Each
 * connection tree node on that wire starts a recursive walk. A network-level device resets the
 * run, the first other device below it becomes the run's start, and the first room found on the
 * run becomes the reference. The first device found in a different room ends that run with one
 * warning listing the run's start and its same-drawing children, plus a quick fix to erase the
 * wire at the mismatch.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class RunOnMultipleRoomsAudit : Audit
    {
        public RunOnMultipleRoomsAudit()
        {
            DisplayName = "Run On Multiple Rooms Audit";
            Description = "Check if a CAT5 connection run has devices in multiple rooms.";

            canIgnore = true;

            requiresConnections = true;
            requiresNlight = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            Product defaultWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            if (defaultWire != null)
            {
                foreach (ConnectionNode root in AuditMgr.ConnectionMgr.ConnectionTree)
                {
                    if (root.WireTypeID == defaultWire.ID)
                    {
                        WalkRoomCheck(AuditMgr, null, root);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when a mismatch was reported in this subtree. startOfRun and
        /// startingRoomName are passed by value, so a reset at a network-level device applies only
        /// to the subtree below it.
        /// </summary>
        private bool WalkRoomCheck(AuditManager AuditMgr, ConnectionNode startOfRun, ConnectionNode currentNode, string startingRoomName = null)
        {
            if (currentNode == null)
            {
                return false;
            }

            Product startProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(currentNode.Product.ProductID);

            if (startProduct == null)
            {
                return false;
            }

            bool foundNetworkLevelDevice = false;
            if (startProduct.IsNetworkLevel())
            {
                foundNetworkLevelDevice = true;
                startOfRun = null;
                startingRoomName = null;
            }
            else
            {
                if (startOfRun == null)
                {
                    startOfRun = currentNode;
                }

                // DrawingRoomLookup maps a drawing ID to rooms and their products; a device takes
                // the label of the first room whose list holds its product ID, and a device in no
                // room keeps a null name and is not compared.
                string room_name = null;
                if (AuditMgr.DrawingRoomLookup.ContainsKey(currentNode.DrawingID))
                {
                    foreach (Room r in AuditMgr.DrawingRoomLookup[currentNode.DrawingID].Keys)
                    {
                        if (AuditMgr.DrawingRoomLookup[currentNode.DrawingID][r].FirstOrDefault(x => x.ID == currentNode.Product.ID) != null)
                        {
                            room_name = r.Label;
                            break;
                        }
                    }
                }


                // Example: A in Room 1, then B in no room, then C in Room 2. A sets the reference,
                // B is skipped, and C triggers the warning listing A and its same-drawing
                // children.
                if (startingRoomName == null)
                {
                    startingRoomName = room_name;
                }
                else if (room_name != null)
                {
                    //compare room names
                    if (startingRoomName != room_name)
                    {
                        List<Entity> listEntity = new List<Entity>();
                        listEntity.Add(startOfRun.Product);

                        // The list takes every node GetAllChildren returns for the run's start
                        // that shares its drawing, whether it lies before or after the mismatch.
                        foreach (ConnectionNode child_node in startOfRun.GetAllChildren())
                        {
                            if (child_node.DrawingID == startOfRun.DrawingID)
                            {
                                listEntity.Add(child_node.Product);
                            }
                        }

                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Run crosses multiple rooms", startOfRun.DrawingID, listEntity);
                        msg.Type = AuditMessage.MessageType.Warning;
                        msg.Description = "This run crosses more than one room";
                        this.AddQuickFix(msg, currentNode);
                        this.Messages.Add(msg);
                        return true;
                    }
                }
            }

            // A true result stops the siblings, so a run reports only its first mismatch; below a
            // network-level device the walk carries on, so each run under it is checked
            // separately.
            foreach (ConnectionNode child_node in currentNode.Children)
            {
                // if you find the network level device you are done, should ignore the other network level devices
                if (WalkRoomCheck(AuditMgr, startOfRun, child_node, startingRoomName) && !foundNetworkLevelDevice)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The quick fix erases the Spline found by the node's WireID in that node's drawing; if no
        /// Spline has that ID, the fix holds no entities.
        /// </summary>
        private void AddQuickFix(AuditMessage msg, ConnectionNode node)
        {
            AuditQuickFix f = new AuditQuickFix("Erase connection", msg, "Erase");
            f.CanApplyAll = true;

            var de = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);

            Spline wire = de.GetEntity(node.WireID) as Spline;
            if (wire != null)
            {
                f.Entities.Add(wire);
            }

            msg.AuditQuickFixes.Add(f);
        }
    }
}
