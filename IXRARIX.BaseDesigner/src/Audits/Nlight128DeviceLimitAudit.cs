/*
 * Finds nLight runs whose accumulated device count goes above 128. PerformAudit first resolves the
 * Modulus and internal Modulus wire IDs and builds sensorsPerModulusFixture;
 * CountConnectedModulusSensors reads both, so they must be set before the tree walk. walkTree then
 * sums device weights down every path from each default-wire root, and the nodes past the limit
 * are gathered and reported as one message per drawing.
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
    public class Nlight128DeviceLimitAudit : Audit
    {
        /// <summary>
        /// Product IDs of the two Modulus wire types. Each is -1 when the schedule has no such wire
        /// and is reset on every run.
        /// </summary>
        private int modWireID;
        private int internalModWireID;
        /// <summary>
        /// Maps the product ID of each luminaire that has a Modulus wire connection rule to the
        /// number of sensors that fixture carries.
        /// </summary>
        Dictionary<int, int> sensorsPerModulusFixture;
        public Nlight128DeviceLimitAudit()
        {
            DisplayName = "nLight 128 Device Limit Audit";
            Description = "Check that the number of nLight devices on a CAT5 run does not exceed 128.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            modWireID = -1;
            internalModWireID = -1;
            Product modWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(Products.WireConnectionRule.ConnectionWire.Modulus);
            if (modWire != null)
            {
                modWireID = modWire.ID;
            }

            Product internalModWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(Products.WireConnectionRule.ConnectionWire.InternalModulus);
            if (internalModWire != null)
            {
                internalModWireID = internalModWire.ID;
            }

            sensorsPerModulusFixture = new Dictionary<int, int>();
            foreach (Product item in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
            {
                if (item.Type == Product.ObjectType.Luminaire)
                {
                    ConnectivityProperties connectionProperty = item.GetProperty<ConnectivityProperties>();
                    if (connectionProperty != null && connectionProperty.WireConnectionRules != null && connectionProperty.WireConnectionRules.ContainsKey(Products.WireConnectionRule.ConnectionWire.Modulus))
                    {
                        // Sensor count rule: 1 when the product has occupancy sensor properties,
                        // otherwise the number of SensorPoint items in its 2D symbol, and 0 when
                        // it has no 2D model.
                        int sensors = 0;
                        if (item.GetProperty<OccupancySensorProperties>() != null)
                        {
                            sensors = 1;
                        }
                        else if (item.Model2D != null)
                        {
                            sensors = item.Model2D.Symbol.Where(x => x is SensorPoint).Count();
                        }
                        sensorsPerModulusFixture.Add(item.ID, sensors);
                    }
                }
            }

            List<ConnectionNode> beyondLimit = new List<ConnectionNode>();
            foreach (ConnectionNode head in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                // Only roots on the default wire type from GetDefaultWireType(true) start a walk;
                // other trees are not counted.
                if (head.WireTypeID == IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    walkTree(0, head, beyondLimit);
                }
            }

            //Check for any connection trees greater than 128
            //one message per drawing, ordered by drawing ID
            if (beyondLimit.Count > 0)
            {
                // Sorting by drawing ID lets a single pass open a new message whenever the drawing
                // changes. Each offending node's product is added to that drawing's message
                // entities, and nodes without a product still cause the message but add no entity.
                var temp = beyondLimit.OrderBy(x => x.DrawingID);
                int tempDrawingID = -1;
                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "nLight Run Limit", -1, new List<Entity>());
                foreach (ConnectionNode item in temp)
                {
                    if (tempDrawingID != item.DrawingID)
                    {
                        tempDrawingID = item.DrawingID;
                        msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "nLight Run Limit", item.DrawingID, new List<Entity>());
                        msg.Description = "More than 128 Devices";
                        Messages.Add(msg);
                    }
                    if (msg != null && item.Product != null)
                    {
                        msg.Entities.Add(item.Product);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first count of devices along each path. currentCount is passed by value, so each
        /// child starts from its parent's total and sibling branches never add to each other. A
        /// node is recorded when it arrives above 128 or when its own weight pushes the total above
        /// 128; the added flag keeps it from being recorded twice.
        /// </summary>
        private void walkTree(int currentCount, ConnectionNode node, List<ConnectionNode> beyondLimit)
        {
            bool added = false;
            if (currentCount > 128 && node.Product != null)
            {
                beyondLimit.Add(node); //adding node because current node was entity contributing to too many devices
                added = true;
            }

            // A node's weight is 1 by default, which also covers nodes with no product or no
            // schedule product. A Modulus head unit weighs 17 plus its connected Modulus sensors,
            // and any other product weighs its connectivity NetworkSize when it has one.
            int valToAdd = 1;
            if (node.Product != null)
            {
                Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (p != null)
                {
                    // A network-level bridge resets the total to 0 and then adds its default
                    // weight of 1, so counting restarts below it. The entry check above has
                    // already run, so a bridge reached above 128 is still recorded.
                    if (p.IsNetworkLevel() && p.IsBridge())
                    {
                        currentCount = 0;
                    }
                    else if (p.IsModulusHeadUnit())
                    {
                        //17 for modulus head unit + how many sensors connected to the Modulus head unit
                        valToAdd = 17 + CountConnectedModulusSensors(node.DrawingID, node.Product.ID);
                    }
                    else
                    {
                        ConnectivityProperties cp = p.GetProperty<ConnectivityProperties>();
                        if (cp != null)
                        {
                            valToAdd = cp.NetworkSize;
                        }
                    }
                }
            }

            // Example: a path reaches a Modulus head unit at 120 with 3 connected sensors. 120 +
            // 17 + 3 = 140, which is above 128, so the head unit is recorded here, and each child
            // with a product is recorded on entry because it starts at 140.
            currentCount += valToAdd;

            //If this is the first time reaching this condition to error up this specific entity
            if (currentCount > 128 && !added)
            {
                beyondLimit.Add(node); //adding node because current node is reaching too many devices
            }

            foreach (ConnectionNode child in node.Children)
            {
                walkTree(currentCount, child, beyondLimit);
            }
        }

        /// <summary>
        /// Finds this instance's node on the Modulus wire, falls back to the internal Modulus wire,
        /// and returns 0 when the instance is on neither. Sensors are summed over the node and
        /// everything below it, then up through its ancestors. searchedNodeIDs is shared across
        /// both walks so no node is counted twice.
        /// </summary>
        private int CountConnectedModulusSensors(int drawingID, int instanceID)
        {
            int numSensors = 0;
            HashSet<int> searchedNodeIDs = new HashSet<int>();

            //find the product node on the modulus or internal modulus wire and walk the node
            ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindProductNode(instanceID, drawingID, modWireID);
            if (node == null)
            {
                node = IXRARIX.Project.Project.Instance.Connections.FindProductNode(instanceID, drawingID, internalModWireID);
                if (node == null)
                {
                    return 0;
                }
            }

            CountConnectedModulusSensorsWalk(node, ref numSensors, ref searchedNodeIDs);
            CountConnectedModulusSensorsWalk(node.Parent, ref numSensors, ref searchedNodeIDs, false);

            return numSensors;
        }

        /// <summary>
        /// Recursive walk that adds each visited node's fixture sensors. Going down, it visits
        /// children; going up, it follows only the parent chain, not the siblings of ancestors. At
        /// every node it also jumps to the same product on the other Modulus wire and walks that
        /// node's parent upward and its children downward, so sensors linked through either wire
        /// are included.
        /// </summary>
        private void CountConnectedModulusSensorsWalk(ConnectionNode node, ref int numSensors, ref HashSet<int> searchedNodeIDs, bool goingDown = true)
        {
            if (node == null)
            {
                return;
            }
            if (searchedNodeIDs.Contains(node.ID))
            {
                return;
            }
            searchedNodeIDs.Add(node.ID);

            // A node without a product adds no sensors, but its parent and children are still walked.
            if (node.Product != null && sensorsPerModulusFixture.ContainsKey(node.Product.ProductID))
            {
                numSensors += sensorsPerModulusFixture[node.Product.ProductID];
            }

            if (goingDown)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    CountConnectedModulusSensorsWalk(child, ref numSensors, ref searchedNodeIDs);
                }
            }
            else
            {
                CountConnectedModulusSensorsWalk(node.Parent, ref numSensors, ref searchedNodeIDs, false);
            }

            // Picks the opposite wire: a node on the Modulus wire looks on the internal Modulus
            // wire, and any other node looks on the Modulus wire.
            ConnectionNode internalModNode = node.Product == null ? null : IXRARIX.Project.Project.Instance.Connections.FindProductNode(
                node.Product.ID,
                node.DrawingID,
                (node.WireTypeID == modWireID) ? internalModWireID : modWireID
                );
            if (internalModNode != null)
            {
                // The twin node is marked as searched rather than counted, since its product's
                // sensors were already added at this node.
                searchedNodeIDs.Add(internalModNode.ID);
                CountConnectedModulusSensorsWalk(internalModNode.Parent, ref numSensors, ref searchedNodeIDs, false);
                foreach (ConnectionNode child in internalModNode.Children)
                {
                    CountConnectedModulusSensorsWalk(child, ref numSensors, ref searchedNodeIDs);
                }
            }
        }
    }
}
