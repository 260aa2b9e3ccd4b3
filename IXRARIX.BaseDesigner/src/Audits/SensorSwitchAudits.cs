/*
 * Audits sensor switch devices by gathering them into groups and checking each group against
 * wiring, count and power rules. PerformAudit first fills the class's ID sets by classifying
 * control products in the product schedule. It then builds groups two ways: one per connection
 * tree entry on the LV wire type, walked by ExploreLVRun, and one per room for sensor switch
 * inserts not already found on such a run. GroupInfo.AddInfo reads the owner's ID sets to place
 * each insert into a category, so those sets must be filled before any group is built. Rule
 * failures go through AddAudit, which splits each message by drawing.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    /**
     * 
     * This audit will verify the following,
     *  1) It will not allow power packs to connect to line voltage devices
     *  2) It will only allow 5 non-secondary power packs to connect together
     *  3) It will only allow 9 line voltage MWO switches to connect to eachother
     * 
     * */
    public class SensorSwitchAudits : Audit
    {
        // Sensor switch items
        private ConcurrentHashSet<int> sensorSwitchIDs;
        /// <summary>
        /// Each set holds product schedule IDs, not insert IDs. One product can sit in several
        /// sets; for example, a line voltage MWO dimming switch is in the line, MWO and dim sets.
        /// </summary>
        private ConcurrentHashSet<int> powerPackIDs;
        private ConcurrentHashSet<int> powerPack2PIDs;
        private ConcurrentHashSet<int> powerPack480VIDs;
        private ConcurrentHashSet<int> secondaryPackIDs;
        private ConcurrentHashSet<int> lineSwitchIDs;
        private ConcurrentHashSet<int> lowSwitchIDs;
        private ConcurrentHashSet<int> dimSwitchIDs;
        private ConcurrentHashSet<int> mwoSwitchIDs;
        private ConcurrentHashSet<int> lineSensorIDs;
        private ConcurrentHashSet<int> lowSensorIDs;
        private ConcurrentHashSet<int> cmRelayIDs;

        /// <summary>
        /// Groups to check, rebuilt on each PerformAudit: wired LV runs first, then per-room groups
        /// of unwired inserts.
        /// </summary>
        private List<GroupInfo> groups;
        /// <summary>
        /// Maps a drawing ID to the insert entity IDs already placed in an LV run group, so the
        /// room pass does not count those inserts a second time.
        /// </summary>
        private Dictionary<int, HashSet<int>> connectedInsertIDs;

        // Wire types
        private Product lvWire;

        // Constructor
        public SensorSwitchAudits()
        {
            DisplayName = "SensorSwitch Audits";
            Description = "Checks for issues with sensor switch products (requires rooms).";
            canIgnore = true;
            requiresSensorSwitch = true;
        }

        // Perform the audit
        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Init
            sensorSwitchIDs = new ConcurrentHashSet<int>();
            powerPackIDs = new ConcurrentHashSet<int>();
            powerPack2PIDs = new ConcurrentHashSet<int>();
            powerPack480VIDs = new ConcurrentHashSet<int>();
            secondaryPackIDs = new ConcurrentHashSet<int>();
            lineSwitchIDs = new ConcurrentHashSet<int>();
            lowSwitchIDs = new ConcurrentHashSet<int>();
            dimSwitchIDs = new ConcurrentHashSet<int>();
            mwoSwitchIDs = new ConcurrentHashSet<int>();
            lineSensorIDs = new ConcurrentHashSet<int>();
            lowSensorIDs = new ConcurrentHashSet<int>();
            cmRelayIDs = new ConcurrentHashSet<int>();

            groups = new List<GroupInfo>();

            // Only runs whose WireTypeID equals this product's ID are treated as LV runs.
            lvWire = Project.Project.Instance.ProductSchedule.GetLVWireType();

            // Group products into low volt runs
            groups = new List<GroupInfo>();
            connectedInsertIDs = new Dictionary<int, HashSet<int>>();

            // Gather product info
            foreach (var prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // Only control products that pass IsSensorSwitch are classified. Every other
                // product stays out of all sets and so is ignored by the groups.
                if (prod.Type == Product.ObjectType.Control && prod.IsSensorSwitch())
                {
                    if (prod.IsSensorSwitch()) sensorSwitchIDs.Add(prod.ID);
                    if (prod.IsSensorSwitchPowerPack()) powerPackIDs.Add(prod.ID);
                    if (prod.IsSensorSwitchPowerPack2P()) powerPack2PIDs.Add(prod.ID);
                    if (prod.IsSensorSwitchPowerPack480V()) powerPack480VIDs.Add(prod.ID);
                    if (prod.IsSensorSwitchSecondaryPack()) secondaryPackIDs.Add(prod.ID);
                    if (prod.IsSpodLineVolt()) lineSwitchIDs.Add(prod.ID);
                    if (prod.IsSpodLowVolt()) lowSwitchIDs.Add(prod.ID);
                    if (prod.IsSpodDim()) dimSwitchIDs.Add(prod.ID);
                    if (prod.IsSpodMWO()) mwoSwitchIDs.Add(prod.ID);
                    if (prod.IsCMLineVolt()) lineSensorIDs.Add(prod.ID);
                    if (prod.IsCMLowVolt()) lowSensorIDs.Add(prod.ID);
                    if (prod.IsCMRelay()) cmRelayIDs.Add(prod.ID);
                }
            }

            // Find all low voltage runs and break it up into groups
            foreach (var lvRun in Project.Project.Instance.Connections.ConnectionTree)
            {
                // Each LV-wired entry of the connection tree starts a fresh group. ProdsConnected
                // marks the group as wired, which the power pack limit and the MWO mixing rule
                // require.
                if (lvRun.WireTypeID == lvWire.ID)
                {
                    GroupInfo grp = new GroupInfo();
                    grp.ProdsConnected = true;
                    ExploreLVRun(lvRun, ref grp, ref sensorSwitchIDs, ref connectedInsertIDs);
                    // A run whose inserts match no category leaves HasProds false and is dropped.
                    if (grp.HasProds) groups.Add(grp);
                }
            }

            // Check the drawings for sensor switch items that have sensor switch devices in them (since not everything is connected)
            var roomProds = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByRoom, true, false, false, false, false, true, false, false, false, true, false, true, false, false, false, false);
            foreach (var roomName in roomProds.Keys.ToArray())
            {
                // Inserts outside any room get no room group.
                if (roomName == "Not In Room") continue;

                GroupInfo grp = new GroupInfo();
                foreach (var prodCount in roomProds[roomName])
                {
                    if (sensorSwitchIDs.Contains(prodCount.ProductID))
                    {
                        foreach (var drawEnt in prodCount.DrawEnts)
                        {
                            // Skips inserts already registered by ExploreLVRun. A room group
                            // therefore holds only unwired inserts and keeps ProdsConnected false.
                            if (!connectedInsertIDs.ContainsKey(drawEnt.DrawingID) || !connectedInsertIDs[drawEnt.DrawingID].Contains(drawEnt.EntityID))
                            {
                                grp.AddInfo(prodCount.ProductID, drawEnt, this);
                            }
                        }
                    }
                }

                if (grp.HasProds) groups.Add(grp);
            }

            // Find issues with groups
            foreach (var group in groups)
            {
                // Secondary packs count as power packs here, and low voltage relay sensors count
                // as low voltage devices.
                int powerPackCount = group.powerPacks.Count + group.powerPack2Ps.Count + group.secondaryPacks.Count + group.powerPack480Vs.Count;
                int lineVoltageDeviceCount = group.lineSwitchs.Count + group.lineDimSwitchs.Count + group.lineMWOSwitchs.Count + group.lineMWODimSwitchs.Count + group.lineSensors.Count;
                int lowVoltageDeviceCount = group.lowDimSwitchs.Count + group.lowMWODimSwitchs.Count + group.lowMWOSwitchs.Count + group.lowRSensors.Count + group.lowSensors.Count + group.lowSwitchs.Count;


                // Power packs in a line voltage run without low voltage devices - not allowed
                if (powerPackCount > 0 && lineVoltageDeviceCount > 0 && lowVoltageDeviceCount == 0)
                {
                    AddAudit("Cannot connect power packs to line voltage devices.", "Power packs & Line Devices", AuditMessage.MessageType.Error, group.GetAllProducts(), AuditMgr);
                }
                else
                {
                    // Dimming and non-dimming MWO line switches share the limit, so ten of them in
                    // one group gives a warning listing all ten.
                    if ((group.lineMWODimSwitchs.Count + group.lineMWOSwitchs.Count) > 9)
                    {
                        List<DrawingEntity> draws = new List<DrawingEntity>();
                        draws.AddRange(group.lineMWODimSwitchs);
                        draws.AddRange(group.lineMWOSwitchs);

                        AddAudit("Cannot have more than 9 MWO line voltage switches connected together.", "Line Volt MWO Switch Limit", AuditMessage.MessageType.Warning, draws, AuditMgr);
                    }

                    // Limit connections to 5 non-secondary power packs
                    if (group.ProdsConnected && (group.powerPacks.Count + group.powerPack2Ps.Count + group.powerPack480Vs.Count) > 5)
                    {
                        AddAudit("Cannot have more than 5 non-secondary power packs connected together.", "Power Pack Limit", AuditMessage.MessageType.Warning, group.powerPacks.Concat(group.powerPack2Ps).Concat(group.powerPack480Vs).ToList(), AuditMgr);
                    }


                    // Compares low voltage dimming switches, MWO or not, against all packs
                    // including secondary ones; three dimming switches with two packs warns.
                    if ((group.lowDimSwitchs.Count + group.lowMWODimSwitchs.Count) > (group.powerPacks.Count + group.secondaryPacks.Count + group.powerPack480Vs.Count + group.powerPack2Ps.Count))
                    {
                        List<DrawingEntity> draws = new List<DrawingEntity>();
                        draws.AddRange(group.lowDimSwitchs);
                        draws.AddRange(group.lowMWODimSwitchs);

                        AddAudit("There are more dimming switches than there are power packs in this room.", "Too Many Dimming Switches", AuditMessage.MessageType.Warning, draws, AuditMgr);
                    }


                    // Has secondary packs, but no primary packs
                    if (group.secondaryPacks.Count > 0 && group.powerPacks.Count <= 0 && group.powerPack2Ps.Count <= 0 && group.powerPack480Vs.Count <= 0)
                    {
                        AddAudit("Should have at least one primary power pack in rooms with secondary packs.", "No Primary Power Pack", AuditMessage.MessageType.Warning, group.secondaryPacks, AuditMgr);
                    }
                    // Low volt run products, MWO switches should not be connected to non-MWO switches
                    if (group.ProdsConnected && (group.lineMWODimSwitchs.Count > 0 || group.lineMWOSwitchs.Count > 0) && group.HasNonMWOSwitch)
                    {
                        AddAudit("Cannot connect MWO switch to a non-MWO switch.", "Forbidden MWO Connection", AuditMessage.MessageType.Warning, group.GetAllProducts(), AuditMgr);
                    }

                    #region Power Calcs
                    // Supply minus draw: standard packs add 110, 2P and 480V packs add 70,
                    // secondary packs subtract 40, low sensors 4, relay sensors 16, and each low
                    // voltage switch 5. Line voltage devices are not counted. Example: one pack,
                    // ten low sensors and six low switches give 110 - 40 - 30 = 40, so no warning.
                    int powerWattage = 0;
                    powerWattage += 110 * group.powerPacks.Count;
                    powerWattage += 70 * (group.powerPack2Ps.Count + group.powerPack480Vs.Count);
                    powerWattage -= 40 * group.secondaryPacks.Count;
                    powerWattage -= 4 * group.lowSensors.Count;
                    powerWattage -= 16 * group.lowRSensors.Count;
                    powerWattage -= 5 * (group.lowDimSwitchs.Count + group.lowMWODimSwitchs.Count + group.lowMWOSwitchs.Count + group.lowSwitchs.Count);

                    // Only a negative total warns; exactly zero passes.
                    if (powerWattage < 0)
                    {
                        AddAudit($"There are not enough power packs providing power in this group.", "Not Enough Power", AuditMessage.MessageType.Warning, group.GetAllLowVoltProducts(), AuditMgr);
                    }
                    #endregion
                }
            }
        }

        // Explore all lv wires to find groups
        private void ExploreLVRun(ConnectionNode node, ref GroupInfo grp, ref ConcurrentHashSet<int> sensorSwitchIDs, ref Dictionary<int, HashSet<int>> connectedInsertIDs)
        {
            // Depth-first walk of one run. Each node whose insert's ProductID is a sensor switch
            // is registered in connectedInsertIDs under its DrawingID and added to grp. Every
            // child is then visited, so recursion depth follows the depth of the tree.
            if (node == null) return;

            if (sensorSwitchIDs.Contains(node.Product.ProductID))
            {
                if (!connectedInsertIDs.ContainsKey(node.DrawingID))
                {
                    connectedInsertIDs.Add(node.DrawingID, new HashSet<int>());
                }

                // node.Product.ID is the insert's own entity ID, which the room pass compares with
                // each DrawEnt's EntityID.
                connectedInsertIDs[node.DrawingID].Add(node.Product.ID);
                grp.AddInfo(node.Product.ProductID, new DrawingEntity(node.DrawingID, node.Product), this);
            }

            foreach (var cNode in node.Children)
            {
                ExploreLVRun(cNode, ref grp, ref sensorSwitchIDs, ref connectedInsertIDs);
            }
        }

        // Add an audit to the audit list
        private void AddAudit(string title, string desc, AuditMessage.MessageType msgType, ICollection<DrawingEntity> drawEnts, AuditManager AuditMgr)
        {
            // Buckets the entities by drawing ID and resolves each to its product insert, then
            // emits one message per drawing. The title becomes the constructor text and desc the
            // Description. An empty collection adds no message.
            Dictionary<int, List<Entity>> dict = new Dictionary<int, List<Entity>>();
            foreach (var drawEnt in drawEnts)
            {
                if (!dict.ContainsKey(drawEnt.DrawingID))
                {
                    dict.Add(drawEnt.DrawingID, new List<Entity>());
                }

                dict[drawEnt.DrawingID].Add(Project.Project.Instance.GetProductInsert(drawEnt.DrawingID, drawEnt.EntityID));
            }

            foreach (int drawID in dict.Keys)
            {
                AuditMessage auditMsg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), title, drawID, dict[drawID]);
                auditMsg.Type = msgType;
                auditMsg.Description = desc;

                Messages.Add(auditMsg);
            }
        }

        /// <summary>
        /// Holds one group's inserts, sorted into fifteen category sets by AddInfo. HasProds is set
        /// once any insert lands in a category, ProdsConnected marks wired LV runs, and
        /// HasNonMWOSwitch is set once a line or low voltage switch without MWO is added.
        /// </summary>
        private class GroupInfo
        {
            public bool HasProds;
            public bool ProdsConnected;
            public bool HasNonMWOSwitch;

            public ConcurrentHashSet<DrawingEntity> powerPacks = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> powerPack2Ps = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> powerPack480Vs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> secondaryPacks = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lineSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lineMWOSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowMWOSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lineDimSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lineMWODimSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowDimSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowMWODimSwitchs = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lineSensors = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowSensors = new ConcurrentHashSet<DrawingEntity>();
            public ConcurrentHashSet<DrawingEntity> lowRSensors = new ConcurrentHashSet<DrawingEntity>();

            /// <summary>
            /// All fifteen category sets concatenated, used when a rule reports every device in the
            /// group.
            /// </summary>
            public List<DrawingEntity> GetAllProducts()
            {
                List<DrawingEntity> allProds = new List<DrawingEntity>();
                allProds.AddRange(powerPacks);
                allProds.AddRange(powerPack2Ps);
                allProds.AddRange(powerPack480Vs);
                allProds.AddRange(secondaryPacks);
                allProds.AddRange(lineSwitchs);
                allProds.AddRange(lineMWOSwitchs);
                allProds.AddRange(lowSwitchs);
                allProds.AddRange(lowMWOSwitchs);
                allProds.AddRange(lineDimSwitchs);
                allProds.AddRange(lineMWODimSwitchs);
                allProds.AddRange(lowDimSwitchs);
                allProds.AddRange(lowMWODimSwitchs);
                allProds.AddRange(lineSensors);
                allProds.AddRange(lowSensors);
                allProds.AddRange(lowRSensors);
                return allProds;
            }

            /// <summary>
            /// Packs plus low voltage switches and sensors; the five line voltage categories are
            /// left out.
            /// </summary>
            public List<DrawingEntity> GetAllLowVoltProducts()
            {
                List<DrawingEntity> allProds = new List<DrawingEntity>();
                allProds.AddRange(powerPacks);
                allProds.AddRange(powerPack2Ps);
                allProds.AddRange(powerPack480Vs);
                allProds.AddRange(secondaryPacks);
                allProds.AddRange(lowSwitchs);
                allProds.AddRange(lowMWOSwitchs);
                allProds.AddRange(lowDimSwitchs);
                allProds.AddRange(lowMWODimSwitchs);
                allProds.AddRange(lowSensors);
                allProds.AddRange(lowRSensors);
                return allProds;
            }

            /// <summary>
            /// Categories are checked in a fixed order and each insert lands in at most one: 2P
            /// packs, 480V packs, other packs, secondary packs, line switches, low switches, line
            /// sensors, then low sensors. A product in both the 2P and the general pack sets
            /// therefore counts only as 2P.
            /// </summary>
            public void AddInfo(int prodID, DrawingEntity drawEnt, SensorSwitchAudits owner)
            {
                // Evaluated on its own, independently of the category chain below.
                if (!owner.mwoSwitchIDs.Contains(prodID) && (owner.lineSwitchIDs.Contains(prodID) || owner.lowSwitchIDs.Contains(prodID)))
                {
                    HasNonMWOSwitch = true;
                }

                if (owner.powerPack2PIDs.Contains(prodID))
                {
                    powerPack2Ps.Add(drawEnt);
                    HasProds = true;
                }
                else if (owner.powerPack480VIDs.Contains(prodID))
                {
                    powerPack480Vs.Add(drawEnt);
                    HasProds = true;
                }
                else if (owner.powerPackIDs.Contains(prodID))
                {
                    powerPacks.Add(drawEnt);
                    HasProds = true;
                }
                else if (owner.secondaryPackIDs.Contains(prodID))
                {
                    secondaryPacks.Add(drawEnt);
                    HasProds = true;
                }
                else if (owner.lineSwitchIDs.Contains(prodID))
                {
                    // Within switches, MWO is checked before dim. An MWO dimming line switch goes
                    // to lineMWODimSwitchs, while a plain dimming one goes to lineDimSwitchs.
                    if (owner.mwoSwitchIDs.Contains(prodID))
                    {
                        if (owner.dimSwitchIDs.Contains(prodID))
                        {
                            lineMWODimSwitchs.Add(drawEnt);
                            HasProds = true;
                        }
                        else
                        {
                            lineMWOSwitchs.Add(drawEnt);
                            HasProds = true;
                        }
                    }
                    else if (owner.dimSwitchIDs.Contains(prodID))
                    {
                        lineDimSwitchs.Add(drawEnt);
                        HasProds = true;
                    }
                    else
                    {
                        lineSwitchs.Add(drawEnt);
                        HasProds = true;
                    }
                }
                else if (owner.lowSwitchIDs.Contains(prodID))
                {
                    if (owner.mwoSwitchIDs.Contains(prodID))
                    {
                        if (owner.dimSwitchIDs.Contains(prodID))
                        {
                            lowMWODimSwitchs.Add(drawEnt);
                            HasProds = true;
                        }
                        else
                        {
                            lowMWOSwitchs.Add(drawEnt);
                            HasProds = true;
                        }
                    }
                    else if (owner.dimSwitchIDs.Contains(prodID))
                    {
                        lowDimSwitchs.Add(drawEnt);
                        HasProds = true;
                    }
                    else
                    {
                        lowSwitchs.Add(drawEnt);
                        HasProds = true;
                    }
                }
                else if (owner.lineSensorIDs.Contains(prodID))
                {
                    lineSensors.Add(drawEnt);
                    HasProds = true;
                }
                else if (owner.lowSensorIDs.Contains(prodID))
                {
                    // A low voltage sensor that is also a CM relay goes to lowRSensors, which the
                    // power calculation charges 16 instead of 4.
                    if (owner.cmRelayIDs.Contains(prodID))
                    {
                        lowRSensors.Add(drawEnt);
                        HasProds = true;
                    }
                    else
                    {
                        lowSensors.Add(drawEnt);
                        HasProds = true;
                    }
                }
            }
        }
    }
}
