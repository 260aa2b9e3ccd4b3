/*
 * Sorts sensor-switch product definitions into type lists by ID, then builds groups of placed
 * products: one group per wired run under a top-level node of the low-voltage wire, plus one group
 * per room name. Each group is checked against a fixed series of wiring and power rules, and an
 * audit message is added for each rule it breaks. PerformAudit sends the stored inputs through the
 * static Logic method and stamps audit metadata on the result. The ID lists are filled once and
 * then only read while the groups are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    public class SensorSwitchAudits : Audit
    {
        /// <summary>
        /// Holds the products of one group. ProdsConnected is set only for groups built from a
        /// wired run, and RoomName only for groups built from rooms, so checks that need a physical
        /// connection test ProdsConnected.
        /// </summary>
        private class GroupInfo
        {
            public List<ProductLocation> products = new List<ProductLocation>();
            public bool HasProds { get { return this.products.Count > 0; } }
            public string RoomName;
            public bool ProdsConnected;
        }

        /// <summary>
        /// The four inputs are stored unchanged by the constructor and handed to Logic on each
        /// PerformAudit call.
        /// </summary>
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductLocation> productLocations;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

        public SensorSwitchAudits(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            this.Info = new AuditMetaData() { Name = "SensorSwitch Audits", Description = "Checks for issues with sensor switch products (requires rooms).", Category = AuditMetaData.Kind.SensorSwitch, CanIgnore = true };
            this.Requirements.HasSensorSwitch = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
            this.productLocations = productLocations;
            this.roomProducts = roomProducts;
        }

        public override List<AuditMessage> PerformAudit()
        {
            // Order matters: Logic replaces Messages after the base call, and
            // AddMetaDataToMessages then works on that new list.
            base.PerformAudit();
            this.Messages = SensorSwitchAudits.Logic(this.productDefinitions, this.connections, this.productLocations, this.roomProducts);
            this.AddMetaDataToMessages();
            return this.Messages;
        }

        /// <summary>
        /// Static so it can be run directly on raw inputs without an instance; the result holds at
        /// most one message per rule for each group, and a product in both a run and a room can be
        /// reported twice.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            // Any null input throws ArgumentNullException with no parameter name; empty
            // collections pass and simply produce no groups.
            if(productDefinitions == null || connections == null || productLocations == null || roomProducts == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> toReturn = new List<AuditMessage>();

            List<Guid> powerPackIDs = new List<Guid>();
            List<Guid> powerPack2PIDs = new List<Guid>();
            List<Guid> powerPack480VIDs = new List<Guid>();
            List<Guid> secondaryPackIDs = new List<Guid>();
            List<Guid> lineVoltIDs = new List<Guid>();
            List<Guid> lowSwitchIDs = new List<Guid>();
            List<Guid> dimSwitchIDs = new List<Guid>();
            List<Guid> mwoSwitchIDs = new List<Guid>();
            List<Guid> lineSensorIDs = new List<Guid>();
            List<Guid> lowSensorIDs = new List<Guid>();
            List<Guid> cmRelayIDs = new List<Guid>();

            List<GroupInfo> groups = new List<GroupInfo>();

            // The ID of the definition returned for the low-voltage wire rule selects which
            // connections count as top-level nodes below.
            var powerPack = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.LowVoltage);

            // sort sensor switch def ids by type
            foreach (var productDef in productDefinitions)
            {
                // Only control-type sensor-switch definitions are sorted, and the checks are
                // independent ifs, so one definition can land in several lists.
                if (productDef.Kind == ProductDefinition.ProductType.Control && productDef.IsSensorSwitch())
                {
                    if (productDef.IsSensorSwitchPowerPack())      powerPackIDs.Add(productDef.ID);
                    if (productDef.IsSensorSwitchPowerPack2P())    powerPack2PIDs.Add(productDef.ID);
                    if (productDef.IsSensorSwitchPowerPack480V())  powerPack480VIDs.Add(productDef.ID);
                    if (productDef.IsSensorSwitchSecondaryPack())  secondaryPackIDs.Add(productDef.ID);

                    if (productDef.IsSpodLineVolt() || productDef.IsWSXLineVolt()) lineVoltIDs.Add(productDef.ID);
                    if (productDef.IsSpodLowVolt()) lowSwitchIDs.Add(productDef.ID);
                    if (productDef.IsSpodDim())     dimSwitchIDs.Add(productDef.ID);
                    if (productDef.IsSpodMWO())     mwoSwitchIDs.Add(productDef.ID);

                    if (productDef.IsCMLineVolt())  lineSensorIDs.Add(productDef.ID);
                    if (productDef.IsCMLowVolt())   lowSensorIDs.Add(productDef.ID);
                    if (productDef.IsCMRelay())     cmRelayIDs.Add(productDef.ID);
                }
            }

            // Union of the low-voltage pack, switch and sensor IDs; it only chooses which products
            // the not-enough-power message lists.
            List<Guid> lowVoltageSSI = new List<Guid>();
            lowVoltageSSI.AddRange(powerPackIDs);
            lowVoltageSSI.AddRange(powerPack2PIDs);
            lowVoltageSSI.AddRange(powerPack480VIDs);
            lowVoltageSSI.AddRange(secondaryPackIDs);
            lowVoltageSSI.AddRange(lowSwitchIDs);
            lowVoltageSSI.AddRange(lowSensorIDs);

            // Union of line-voltage switch and sensor IDs, used by the first rule to detect line
            // devices in a group.
            List<Guid> linePowered = new List<Guid>();
            linePowered.AddRange(lineVoltIDs);
            linePowered.AddRange(lineSensorIDs);

            // A separate copy of the standard power-pack IDs, used only as the group's full-value
            // power source in the power check.
            List<Guid> purePowerPacks = new List<Guid>();
            purePowerPacks.AddRange(powerPackIDs);

            // get guids to different groupings
            foreach (Edge parentNode in Edge.GetTopLevelNodes(connections, powerPack.ID))
            {
                GroupInfo newGroup = new GroupInfo();
                // Groups built from a wired run are marked as connected, which enables the
                // tree-only rules later on.
                newGroup.ProdsConnected = true;
                ProductLocation[] run = Edge.GetRunProducts(Edge.GetNodeRun(parentNode, connections, true));

                newGroup.products.AddRange(run);
                
                // A run with no products adds no group, so every checked group has at least one
                // product.
                if(newGroup.HasProds)
                {
                    groups.Add(newGroup);
                }
            }

            // Get other groups
            Dictionary<string, List<ProductLocation>> otherGroups = new Dictionary<string, List<ProductLocation>>();
            List<ProductLocation> products;
            foreach (Room room in roomProducts.Keys)
            {
                // ToList gives a fresh list, so the AddRange below for a repeated room name never
                // changes the caller's room collections.
                products = roomProducts[room].ToList();

                // Rooms are merged by name: two Room keys both named "A" give one group holding
                // the products of both.
                if (otherGroups.ContainsKey(room.Name))
                {
                    otherGroups[room.Name].AddRange(products);
                }
                else
                {
                    otherGroups[room.Name] = products;
                }
            }

            foreach (string rName in otherGroups.Keys.ToArray())
            {
                GroupInfo otherGroup = new GroupInfo();
                otherGroup.RoomName = rName;
                otherGroup.products = otherGroups[rName];
                if(otherGroup.HasProds)
                {
                    groups.Add(otherGroup);
                }
            }

            // perform audits by group
            foreach (GroupInfo group in groups)
            {
                // # connected power packs to line voltage devices is count greater than 0
                if (group.products.Where(
                    (x) => { return powerPackIDs.Contains(x.ProductID); }
                ).Count() > 0
                   && group.products.Where(
                    (x) => { return linePowered.Contains(x.ProductID); }
                ).Count() > 0
                   && group.products.Where(
                    (x) => { return lowSwitchIDs.Contains(x.ProductID) || lowSensorIDs.Contains(x.ProductID); }
                ).Count() <= 0
                )
                {
                    // When a group has at least one standard power pack and a line-powered device,
                    // but no low-voltage switch or sensor, it is reported with all of its
                    // products, and continue skips every other rule for that group.
                    toReturn.Add(
                        new AuditMessage()
                        {
                            Title = "Power packs & Line Devices",
                            Description = "Cannot connect power packs to line voltage devices.",
                            Entities = group.products.Select(
                                (x) => { return (Entity)x; }
                            ).ToList(),
                        }
                    );
                    continue;
                }

                // # mwo switches to line volt && tree is greater than 9
                if (group.products.Where(
                    (x) => { return mwoSwitchIDs.Contains(x.ProductID); }
                ).Count() > 9)
                {
                    // Ten or more MWO switches trigger this; the rule has no ProdsConnected test,
                    // so room groups are checked too, and only the MWO switches are listed.
                    toReturn.Add(
                        new AuditMessage()
                        {
                            Title = "Line Volt MWO Switch Limit",
                            Description = "Cannot have more than 9 MWO line voltage switches connected together.",
                            Entities = group.products.Where(
                                (x) => { return mwoSwitchIDs.Contains(x.ProductID); }
                            ).Select(
                                (x) => { return (Entity)x; }
                            ).ToList(),
                        }
                    );
                }

                //# secondary packs > 5 on a tree
                IEnumerable<ProductLocation> secondaryPacks = group.products.Where(
                    (x) => { return secondaryPackIDs.Contains(x.ProductID); }
                );
                // secondaryPacks is a lazy query, so each Count or Select below re-filters the
                // group; this rule fires from six secondary packs upward and only in connected
                // groups.
                if (group.ProdsConnected && secondaryPacks.Count() > 5)
                {
                    toReturn.Add(
                        new AuditMessage()
                        {
                            Title = "Power Pack Limit",
                            Description = "Cannot have more than 5 non-secondary power packs connected together.",
                            Entities = secondaryPacks.Select(
                                (x) => { return (Entity)x; }
                            ).ToList(),
                        }
                    );
                }

                // # of dim switched > # of primary power packs (rooms or tree)
                if (group.products.Where(
                    (x) => { return dimSwitchIDs.Contains(x.ProductID) && lowSwitchIDs.Contains(x.ProductID); }
                ).Count() > (group.products.Where(
                    (x) => { return secondaryPackIDs.Contains(x.ProductID); }
                ).Count() + group.products.Where(
                    (x) => { return powerPackIDs.Contains(x.ProductID); }
                ).Count()))
                {
                    // The limit is the group's secondary-pack count plus its standard power-pack
                    // count, so two secondary packs and one pack give a limit of three; the
                    // message lists every dim switch in the group.
                    toReturn.Add(
                        new AuditMessage()
                        {
                            Title = "Too Many Dimming Switches",
                            Description = "There are more dimming switches than there are power packs in this room.",
                            Entities = group.products.Where(
                                (x) => { return dimSwitchIDs.Contains(x.ProductID); }
                            ).Select(
                                (x) => { return (Entity)x; }
                            ).ToList(),
                        }
                    );
                }

                // line MWO switches on a tree shouldnt be mixed with non mwo
                if (group.ProdsConnected)
                {
                    // Only connected groups are checked, and a product counts as MWO only when its
                    // definition is in both the MWO and line-voltage lists.
                    bool containsMWO = false;
                    bool containsNonMWO = false;
                    List<ProductLocation> problematicProds = new List<ProductLocation>();

                    foreach (ProductLocation product in group.products)
                    {
                        if (mwoSwitchIDs.Contains(product.ProductID) && lineVoltIDs.Contains(product.ProductID))
                        {
                            containsMWO = true;
                            problematicProds.Add(product);
                        }
                        else
                        {
                            // Every other product, packs included, sets this, so a run of line MWO
                            // switches with any other product triggers the message.
                            containsNonMWO = true;
                        }
                    }

                    // Only the line MWO switches are listed, not the other devices that made the
                    // run mixed.
                    if (containsMWO && containsNonMWO)
                    {
                        toReturn.Add(
                            new AuditMessage()
                            {
                                Title = "Cannot Connect MWO to Non-MWO",
                                Description = "You cannot connect a line voltage MWO switch to a non MWO device.",
                                Entities = problematicProds.Select(
                                    (x) => { return (Entity)x; }
                                ).ToList(),
                            }
                        );
                    }
                }

                // if secondary packs exist then a primary pack must also exist
                if (secondaryPacks.Count() > 0)
                {
                    // Fires when the group has secondary packs but no product whose definition is
                    // a standard power pack and not also a secondary pack.
                    if (group.products.Where(
                        (x) => { return powerPackIDs.Contains(x.ProductID) && !secondaryPackIDs.Contains(x.ProductID); }
                    ).Count() <= 0)
                    {
                        toReturn.Add(
                            new AuditMessage()
                            {
                                Title = "No Primary Power Pack",
                                Description = "Should have at least one primary power pack in rooms with secondary packs.",
                                Entities = secondaryPacks.Select(
                                    (x) => { return (Entity)x; }
                                ).ToList(),
                            }
                        );
                    }
                }

                // IS THERE ENOUGH?!
                int powerCheck = 0;
                // Running power balance: packs add to it and loads subtract from it. Since
                // purePowerPacks copies powerPackIDs, a definition that is also in the 2P or 480V
                // list adds both 110 and 70.
                powerCheck += 110 * group.products.Where(
                    (x) => { return purePowerPacks.Contains(x.ProductID); }
                ).Count();

                powerCheck += 70 * group.products.Where(
                    (x) => { return powerPack2PIDs.Contains(x.ProductID) || powerPack480VIDs.Contains(x.ProductID); }
                ).Count();

                // Each secondary pack costs 40, so one standard pack (110) with two secondary
                // packs (-80) leaves 30 for switches and sensors.
                powerCheck -= 40 * secondaryPacks.Count();

                // Low-voltage sensors are split by the relay flag, so each sensor is charged once:
                // 4 without a relay, 16 with one.
                powerCheck -= 4 * group.products.Where(
                    (x) => { return lowSensorIDs.Contains(x.ProductID) && !cmRelayIDs.Contains(x.ProductID); }
                ).Count();

                powerCheck -= 16 * group.products.Where(
                    (x) => { return lowSensorIDs.Contains(x.ProductID) && cmRelayIDs.Contains(x.ProductID); }
                ).Count();

                powerCheck -= 5 * group.products.Where(
                    (x) => { return lowSwitchIDs.Contains(x.ProductID); }
                ).Count();

                // A balance of exactly zero passes. Example: 110 - 80 - 4*4 - 3*5 = -1, which
                // reports all low-voltage sensor-switch products in the group.
                if (powerCheck < 0)
                {
                    toReturn.Add(
                        new AuditMessage()
                        {
                            Title = "Not Enough Power",
                            Description = "There are not enough power packs providing power in this group.",
                            Entities = group.products.Where(
                                (x) => { return lowVoltageSSI.Contains(x.ProductID); }
                            ).Select(
                                (x) => { return (Entity)x; }
                            ).ToList(),
                        }
                    );
                }
            }

            // The list is empty when no group breaks a rule or when there are no groups at all.
            return toReturn;
        }
    }
}
