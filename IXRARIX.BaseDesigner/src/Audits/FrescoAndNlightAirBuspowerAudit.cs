/*
 * Reports devices on Fresco or nLight AIR bus networks that the network's bus power can't cover.
 * Each connection tree node on the A4 wire (Fresco) or the LV wire (nLight AIR) leads to its
 * tree's top node. Each top node is walked once, summing positive bus power and listing negative
 * consumers in walk order, grouped by drawing. Consumers are then paid for from that sum in walk
 * order, and each group left over becomes one error message.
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
    public class FrescoAndNlightAirBuspowerAudit : Audit
    {
        public FrescoAndNlightAirBuspowerAudit()
        {
            DisplayName = "Fresco And nLight AIR Buspower Audits";
            Description = "Check both Fresco and nLight AIR devices for bus power.";

            canIgnore = false;

            requiresConnections = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            Product A4Wire = null;
            A4Wire = IXRARIX.Project.Project.Instance.ProductSchedule.GetA4WireType();

            Product LVWire = null;
            LVWire = IXRARIX.Project.Project.Instance.ProductSchedule.GetLVWireType();

            // strtnodes is shared across the whole loop, so each tree is walked once even when
            // several of its nodes use a matching wire; later nodes of an already-walked tree get
            // empty lists and add no message.
            List<ConnectionNode> strtnodes = new List<ConnectionNode>();
            List<List<Entity>> UnderPoweredDevices;
            List<int> DrawingIDs;

            int A4wireID = 0;
            int LVwireID = 0;

            if (A4Wire != null) {
                A4wireID = A4Wire.ID;
            }
            if (LVWire != null) {
                LVwireID = LVWire.ID;
            }

            foreach (ConnectionNode conNode in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                if (conNode.WireTypeID == A4wireID || conNode.WireTypeID == LVwireID) {
                    // The wire type of the first node found on a tree decides which bus-power
                    // value is read for the whole tree.
                    bool IsFresco = conNode.WireTypeID == A4wireID;

                    UnderPoweredDevices = new List<List<Entity>>();
                    DrawingIDs = new List<int>();

                    FindUnderPoweredDevices(IsFresco, conNode, ref strtnodes, ref UnderPoweredDevices, ref DrawingIDs);
                    // UnderPoweredDevices and DrawingIDs are parallel lists: entry i holds one
                    // group of devices and the drawing its message is placed in.
                    for (int i = 0; i < DrawingIDs.Count; i++) {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Low Power", DrawingIDs[i], UnderPoweredDevices[i]);
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = $"Not enough bus power available";
                        this.Messages.Add(msg);
                    }
                }
            }
        }

        private static void FindUnderPoweredDevices(bool FrescoOrNLAir, ConnectionNode start_node, ref List<ConnectionNode> found_parents, ref List<List<Entity>> underpowered_devices, ref List<int> drawing_ids)
        {
            // The walk always starts from the root, whatever node triggered it, so supplies and
            // consumers anywhere in the tree share one sum.
            ConnectionNode top_node_b = start_node;
            while (top_node_b.Parent != null) {
                top_node_b = top_node_b.Parent;
            }

            if (!found_parents.Contains(top_node_b))
            {
                found_parents.Add(top_node_b);
                double buspower_sum = 0;
                // After the walk the sum holds supplies only; consumers are subtracted afterwards
                // in the loop below.
                BusPowerWalk(FrescoOrNLAir, top_node_b, ref buspower_sum, ref underpowered_devices, ref drawing_ids);

                // Takes the consumers back in walk order while the sum is still positive. Each
                // consumer's negative power is added to the sum; a group is dropped once it is
                // empty. Example: supply 10 and consumers -4, -4, -4 leave 10, 6, 2; the third
                // would take the sum to -2, so only the first two are removed. The device that
                // would take the sum negative stays reported.
                while (buspower_sum > 0 && underpowered_devices.Count > 0)
                {
                    //remove the first entity (it's closest to the power source)
                    //check if the top one should be removed from the main list
                    ProductInsert p = (ProductInsert)underpowered_devices[0].First();
                    double needed;
                    if (FrescoOrNLAir) {
                        needed = GetFrescoBusPower(p.ProductID);
                    } else {
                        needed = GetNLightAirBusPower(p.ProductID);
                    }
                    if (buspower_sum + needed < 0) {
                        break;
                    }
                    buspower_sum += needed;

                    underpowered_devices[0].Remove(underpowered_devices[0].First());
                    if (underpowered_devices[0].Count == 0)
                    {
                        underpowered_devices.Remove(underpowered_devices.First());
                        drawing_ids.Remove(drawing_ids.First());
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order depth-first walk: a node is counted before its children, so the group order
        /// follows the order in which the walk meets devices. Zero bus power, including a product
        /// or property that can't be found, counts as neither supply nor consumer.
        /// </summary>
        private static void BusPowerWalk(bool FrescoOrNLAir, ConnectionNode node , ref double buspower_sum, ref List<List<Entity>> underpowered_devices, ref List<int> drawing_ids)
        {
            double buspower = 0;
            if (FrescoOrNLAir) {
                buspower = GetFrescoBusPower(node.Product.ProductID);
            } else {
                buspower = GetNLightAirBusPower(node.Product.ProductID);
            }

            if (buspower < 0)
            {
                //found a device missing bus power
                if (underpowered_devices.Count == 0)
                {
                    //new device
                    underpowered_devices.Add(new List<Entity>());
                    drawing_ids.Add(node.DrawingID);
                }
                // After a fresh group is opened just above, this test matches, so the first
                // consumer lands in it. Groups follow consecutive walk order: a change of drawing
                // opens a new group, and going back to an earlier drawing opens yet another.
                if (drawing_ids[underpowered_devices.Count - 1] == node.DrawingID)
                {
                    //add this to the previous list
                    underpowered_devices[underpowered_devices.Count - 1].Add(node.Product);
                }
                else
                {
                    // this device is in a different drawing/network from the last one, 
                    // so put it in a new list
                    underpowered_devices.Add(new List<Entity>());
                    drawing_ids.Add(node.DrawingID);
                    underpowered_devices[underpowered_devices.Count - 1].Add(node.Product);
                }
            }
            else if (buspower > 0)
            {
                buspower_sum += buspower;
            }

            //continue walking
            foreach (ConnectionNode child_node in node.Children)
            {
                BusPowerWalk(FrescoOrNLAir, child_node, ref buspower_sum, ref underpowered_devices, ref drawing_ids);
            }
        }

        /// <summary>
        /// Reads the "Fresco Buspower" value through the product's ConnectivityProperties; a
        /// missing product or property gives 0. The walk treats positive values as supply and
        /// negative ones as draw.
        /// </summary>
        private static double GetFrescoBusPower(int productID)
        {
            Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (p != null)
            {
                ConnectivityProperties con = p.GetProperty<ConnectivityProperties>();
                if (con != null)
                {
                    return con.GetBusPower(p, "Fresco Buspower");
                }
            }

            return 0;
        }

        /// <summary>
        /// Same lookup as GetFrescoBusPower, but for the "nLight Air Buspower" value.
        /// </summary>
        private static double GetNLightAirBusPower(int productID)
        {
            Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (p != null)
            {
                ConnectivityProperties con = p.GetProperty<ConnectivityProperties>();
                if (con != null)
                {
                    return con.GetBusPower(p, "nLight Air Buspower"); 
                }
            }

            return 0;
        }
    }
}
