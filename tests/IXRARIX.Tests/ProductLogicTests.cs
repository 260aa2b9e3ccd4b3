/*
 * Exercises the product-logic factory from end to end. Each test writes JSON rule files into its
 * own temporary folder, builds an audit provider or rule reader from that folder, and checks what
 * it reports. Run assembles an AuditData for a daisy chain of placed products joined by one CAT5
 * wire definition. From keeps only the messages of one named audit, so other audits firing on the
 * same data don't disturb the assertions. xUnit creates a new instance per test, so the
 * constructor writes the rule files afresh and Dispose removes them; a test that rewrites or adds
 * a file affects only itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.ProductLogicFactory;
using IXRARIX.SharedData.Data;
using Xunit;

namespace IXRARIX.Tests
{
    // Product logic (IXRARIX.ProductLogic) through the factory (IXRARIX.ProductLogicFactory) the designer uses, on shared data (IXRARIX.SharedData).
    public class ProductLogicTests : IDisposable
    {
        /// <summary>
        /// The audit's name as it appears in AuditMessage.Source.Name and in the metadata list. It
        /// is also the key that IgnoredAudits takes.
        /// </summary>
        const string BuspowerAudit = "nLight Buspower Audit";
        /// <summary>
        /// A new GUID per instance keeps repeated or parallel tests from sharing rule files.
        /// </summary>
        readonly string rulesDir = Path.Combine(Path.GetTempPath(), "ixrarix-rules-" + Guid.NewGuid().ToString("N"));

        public ProductLogicTests()
        {
            Directory.CreateDirectory(rulesDir);
            // Buspower rows by catalog prefix: 'nwsx' adds 10 and powers both ways, 'lum' draws 3
            // per device, and 'nib' stops power. The values are given as strings.
            File.WriteAllText(Path.Combine(rulesDir, "busPower.json"),
                "[{StartsWith:'nwsx',PowerAdded:'10',PowersBothWays:'true'},{StartsWith:'lum',PowerUsed:'-3'}," +
                "{StartsWith:'nib',StopsPower:'true'}]");
            // Two connectivity rows share the 'lum' prefix. The first skips catalogs containing
            // 'air' and grants CAT5 and low-voltage connections; the second marks Air with a
            // device count of 500.
            File.WriteAllText(Path.Combine(rulesDir, "connectivity.json"),
                "[{Brand:'nlight',StartsWith:'lum',AndNotContain:'air',CAT5nLight:'2',LV:'1',nLight:'true',DeviceCount:'1'}," +
                "{Brand:'nlight',StartsWith:'lum',nLightAir:'true',DeviceCount:'500'}]");
            // Pendant luminaires get a mounting height of 8, given in feet (see
            // MountingHeight_RuleInFeetElseDefaults).
            File.WriteAllText(Path.Combine(rulesDir, "mountingheight.json"), "[{StartsWith:'lum',AndContains:'pend',MountingHeight:8}]");
            // IsSensorSwitch has both manufacturer rules and catalog rules; IsBridge has no rules
            // at all.
            File.WriteAllText(Path.Combine(rulesDir, "prodTypeRules.json"),
                "[{Key:'IsSensorSwitch',ManufaturerRules:[{StartsWith:'Sensor',Contains:['SWITCH']}],CatalogRules:[{StartsWith:'cm'},{StartsWith:'wsx'}]},{Key:'IsBridge'}]");
        }

        /// <summary>
        /// The recursive delete also removes files that single tests add, such as the extra
        /// buspower file.
        /// </summary>
        public void Dispose() => Directory.Delete(rulesDir, true);

        /// <summary>
        /// Each call makes a new ID, so two calls with the same catalog give different products.
        /// </summary>
        static ProductDefinition Def(ProductDefinition.ProductType kind, string catalog) =>
            new ProductDefinition { ID = Guid.NewGuid(), Kind = kind, Catalog = catalog, Manufacturer = "nLight" };

        /// <summary>
        /// Connectivity that allows count connections on a CAT5 wire. IsnLight defaults to true;
        /// the wire definition itself passes false.
        /// </summary>
        static ConnectivityProperties Cat5(int count, bool nLight = true) => new ConnectivityProperties
        {
            IsnLight = nLight,
            WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>
                { { WireConnectionRule.ConnectionWire.CAT5, new WireConnectionRule(count) } }
        };

        // A CAT5 daisy chain of the given products, laid out as the designer hands it to the audits.
        static AuditData Run(params ProductDefinition[] chain)
        {
            var data = new AuditData();
            // One wire definition serves every edge. It is registered with CAT5 properties so each
            // edge's WireDefinition resolves to a known CAT5 definition.
            var wire = Def(ProductDefinition.ProductType.Wire, "CAT5 nLight");
            data.ProductDefinitions.Add(wire);
            data.DeviceProperties[wire.ID] = Cat5(1, false);
            ProductLocation last = null;
            int x = 0;
            foreach (var def in chain)
            {
                // A definition repeated in the chain is added only once, while ProductCounts
                // counts each placement. For example, Run(fixture, fixture) gives one definition
                // with a count of 2.
                if (!data.ProductDefinitions.Contains(def))
                {
                    data.ProductDefinitions.Add(def);
                    data.DeviceProperties[def.ID] = Cat5(1);
                }
                data.ProductCounts[def.ID] = data.ProductCounts.TryGetValue(def.ID, out int n) ? n + 1 : 1;
                // x += 5 places the products at x = 5, 10, 15, … on one line at height 8, in chain
                // order, so ProductLocations[i] is the i-th argument.
                var loc = new ProductLocation { ID = Guid.NewGuid(), ProductID = def.ID, Position = new Vector3(x += 5, 0, 8) };
                data.ProductLocations.Add(loc);
                // Each product after the first is joined to the one before it, so n products give
                // n − 1 edges and no branches.
                if (last != null)
                    data.Connections.Add(new Edge { ID = Guid.NewGuid(), From = last, To = loc, WireDefinition = wire.ID, Wire = new Entity { ID = Guid.NewGuid() } });
                last = loc;
            }
            return data;
        }

        /// <summary>
        /// Filters by Source.Name so the assertions ignore messages from the other audits run on
        /// the same data.
        /// </summary>
        static List<AuditMessage> From(List<AuditMessage> messages, string audit) => messages.Where(m => m.Source.Name == audit).ToList();

        [Fact]
        public void AuditProvider_FlagsRunShortOfBuspower_AndPassesPoweredRun()
        {
            var audits = Factory.CreateAuditProvider(rulesDir);
            var fixture = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4");
            var sensor = Def(ProductDefinition.ProductType.Control, "NWSXA LV");

            // Two fixtures draw 3 each and there is no provider, so a draw of 6 meets 0 available.
            var bad = Run(fixture, fixture);
            var msg = Assert.Single(From(audits.PerformAudit(bad), BuspowerAudit));
            Assert.Equal("Low Power", msg.Title);
            Assert.Equal(AuditMessage.MessageType.Warning, msg.Type);
            Assert.Equal(AuditMetaData.Kind.nLight, msg.Source.Category);
            // The warning names every location on the run in placement order, not just the first
            // device that falls short.
            Assert.Equal(bad.ProductLocations.Cast<Entity>(), msg.Entities);
            // One quick fix places a product, given by a catalog string, through the PlaceOrient
            // command.
            Assert.Contains(msg.AuditQuickFixes, f => f.CommandName == "PlaceOrient" && (string)f.OptionalArgs == "NPP16 D EFP");
            // GetMessages returns the same instance that PerformAudit produced, so the provider
            // keeps its last results.
            Assert.Same(msg, audits.GetMessages().Single(m => m.Source.Name == BuspowerAudit));

            // The sensor adds 10 before the two fixtures draw 6, and no audit at all reports
            // anything for this run.
            Assert.Empty(audits.PerformAudit(Run(sensor, fixture, fixture)));
        }

        [Fact]
        public void DisabledAudit_IsListedButNotRun()
        {
            var audits = Factory.CreateAuditProvider(rulesDir);
            var meta = audits.GetAuditMetaDatas();
            // The metadata list holds every registered audit, 41 here, whether or not a given
            // AuditData later disables one.
            Assert.Equal(41, meta.Count);
            Assert.Contains(meta, m => m.Name == BuspowerAudit && m.Category == AuditMetaData.Kind.nLight);

            var fixture = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4");
            var data = Run(fixture, fixture);
            // IgnoredAudits belongs to the AuditData, so the same provider still lists the audit
            // but skips it for this data.
            data.IgnoredAudits.Add(BuspowerAudit);
            Assert.Empty(From(audits.PerformAudit(data), BuspowerAudit));
        }

        [Fact]
        public void Buspower_PowerBlockerSplitsTheRun()
        {
            var fixture = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4");
            var sensor = Def(ProductDefinition.ProductType.Control, "NWSXA LV");
            var isolator = Def(ProductDefinition.ProductType.Control, "NIB CAT5");

            // The sensor's power stops at the isolator, so the fixture after it is short; the
            // sensor is offered as the provider to place.
            var data = Run(sensor, isolator, fixture);
            // Only ProductLocations[2], the fixture, is flagged. The isolator draws nothing itself
            // (its rule has 0 buspower, see BusPower_ReadsRowsAndFallsBackToDefaults).
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), BuspowerAudit));
            Assert.Equal(new Entity[] { data.ProductLocations[2] }, msg.Entities);
            Assert.Contains(msg.AuditQuickFixes, f => f.OptionalArgs is ProductInformation p && p.Catalog == "NWSXA LV");
        }

        [Fact]
        public void Buspower_ProviderWithoutCatalogIsOfferedWithTheNps80()
        {
            var fixture = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4");
            // Def passes the null catalog straight into the definition, so no catalog row can
            // match this sensor.
            var sensor = Def(ProductDefinition.ProductType.Control, null);
            var isolator = Def(ProductDefinition.ProductType.Control, "NIB CAT5");

            // The sensor has no catalog; its power comes with the designer's data, as for a
            // product with its own buspower rule.
            var data = Run(sensor, isolator, fixture);
            // An entry keyed by definition ID supplies the rule that no catalog row can give.
            data.nLightBusPower[sensor.ID] = new BuspowerRule(BuspowerRule.Kind.nLight, 10, false, true);
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), BuspowerAudit));
            Assert.Equal(new Entity[] { data.ProductLocations[2] }, msg.Entities);
            // With no catalog to offer, the quick fix carries the sensor's product information by
            // its ID instead.
            Assert.Contains(msg.AuditQuickFixes, f => f.OptionalArgs is ProductInformation p && p.ID == sensor.ID);
            // A further quick fix names a fixed catalog string to place.
            Assert.Contains(msg.AuditQuickFixes, f => (f.OptionalArgs as string) == "NPS 80");
        }

        [Fact]
        public void Buspower_ConsumerAfterCappedProvidersStillDrawsPower()
        {
            var fixture = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4");
            var sensor = Def(ProductDefinition.ProductType.Control, "NWSXA LV");

            // Five sensors give 50, capped at 40; fourteen fixtures draw 42.
            var data = Run(Enumerable.Repeat(sensor, 5).Concat(Enumerable.Repeat(fixture, 14)).ToArray());
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), BuspowerAudit));
            Assert.Equal("Low Power", msg.Title);
        }

        [Fact]
        public void FrescoBuspower_FlagsTheDeviceThatIsOnlyPartlyPowered()
        {
            // Written before the provider is built, so only this test's folder has this rule file.
            // The constructor does not write it.
            File.WriteAllText(Path.Combine(rulesDir, "frescoBusPower.json"), "[{StartsWith:'fsup',PowerAdded:'10'},{StartsWith:'flum',PowerUsed:'-4'}]");
            var supply = Def(ProductDefinition.ProductType.Luminaire, "FSUP 1");
            var fixture = Def(ProductDefinition.ProductType.Luminaire, "FLUM 1");

            // 10 covers two draws of 4; the third gets only 2 of its 4.
            var data = Run(supply, fixture, fixture, fixture);
            // ProductDefinitions[0] is the wire that Run added first. Replacing its properties
            // turns every edge into an A4 connection instead of CAT5.
            data.DeviceProperties[data.ProductDefinitions[0].ID] = new ConnectivityProperties
            {
                WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>
                    { { WireConnectionRule.ConnectionWire.A4, new WireConnectionRule(1) } }
            };
            // This shortfall is reported under a different audit name than the CAT5 buspower
            // audit.
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), "Fresco And nLight AIR Buspower Audits"));
            Assert.Equal("Low Power", msg.Title);
            // Only the fourth placement, the third fixture, is flagged.
            Assert.Equal(new Entity[] { data.ProductLocations[3] }, msg.Entities);
        }

        [Fact]
        public void EthernetLoop_FoundThroughTwoBranchesOfThePoeTree()
        {
            var data = new AuditData();
            // Each call adds a wire definition whose only connection rule is the given wire kind,
            // and returns its ID for use on the edges.
            Guid Wire(string catalog, WireConnectionRule.ConnectionWire kind)
            {
                var wire = Def(ProductDefinition.ProductType.Wire, catalog);
                data.ProductDefinitions.Add(wire);
                data.DeviceProperties[wire.ID] = new ConnectivityProperties
                {
                    WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule> { { kind, new WireConnectionRule(1) } }
                };
                return wire.ID;
            }
            Guid ethernet = Wire("CAT6", WireConnectionRule.ConnectionWire.CAT5Ethernet), poe = Wire("POE", WireConnectionRule.ConnectionWire.POE);
            // The device has no DeviceProperties entry; only the wires carry connection rules
            // here.
            var device = Def(ProductDefinition.ProductType.Control, "CAM 1");
            data.ProductDefinitions.Add(device);
            // Three placements of the same device, at x = 0, 5 and 10.
            var at = Enumerable.Range(0, 3).Select(i => new ProductLocation { ID = Guid.NewGuid(), ProductID = device.ID, Position = new Vector3(5 * i, 0, 8) }).ToArray();
            data.ProductLocations.AddRange(at);
            void Connect(ProductLocation from, ProductLocation to, Guid wire) =>
                data.Connections.Add(new Edge { ID = Guid.NewGuid(), From = from, To = to, WireDefinition = wire, Wire = new Entity { ID = Guid.NewGuid() } });

            // The first device feeds the other two over PoE on separate branches, and an Ethernet
            // cable joins those two.
            Connect(at[0], at[1], poe);
            Connect(at[0], at[2], poe);
            // This Ethernet edge closes the cycle 0–1–2–0.
            Connect(at[1], at[2], ethernet);
            // The single loop gives exactly one warning.
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), "Ethernet/PoE Loop Audit"));
            Assert.Equal(AuditMessage.MessageType.Warning, msg.Type);
        }

        [Fact]
        public void NecyDaisyChain_FlagsOverTwentyBeforeALanCloud()
        {
            // Replaces the constructor's type rules for this test only: catalogs starting 'necy'
            // are gateways and those starting 'lan' are LAN clouds.
            File.WriteAllText(Path.Combine(rulesDir, "prodTypeRules.json"),
                "[{Key:'IsGateway',CatalogRules:[{StartsWith:'necy'}]},{Key:'IsLANCloud',CatalogRules:[{StartsWith:'lan'}]}]");
            // Run() gives the CAT5 control wire that the other gateway audits look up.
            var data = Run();
            var wire = Def(ProductDefinition.ProductType.Wire, "CAT6");
            var gateway = Def(ProductDefinition.ProductType.Control, "NECY MVOLT");
            var cloud = Def(ProductDefinition.ProductType.Control, "LAN CLOUD");
            data.ProductDefinitions.AddRange(new[] { wire, gateway, cloud });
            data.DeviceProperties[wire.ID] = new ConnectivityProperties
            {
                WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule> { { WireConnectionRule.ConnectionWire.CAT5Ethernet, new WireConnectionRule(1) } }
            };
            // The gateways get both IsnLight and IsNetworkLevel set.
            data.DeviceProperties[gateway.ID] = new ConnectivityProperties { IsnLight = true, IsNetworkLevel = true };
            // 22 matches the placements below: 21 before the cloud and one after it.
            data.ProductCounts[gateway.ID] = 22;
            data.ProductCounts[cloud.ID] = 1;

            // 21 gateways, the LAN cloud, then one more gateway.
            var chain = Enumerable.Repeat(gateway, 21).Append(cloud).Append(gateway)
                .Select((d, i) => new ProductLocation { ID = Guid.NewGuid(), ProductID = d.ID, Position = new Vector3(5 * i, 0, 8) }).ToList();
            // Placed at x = 0, 5, …, 110, with index 21 being the cloud.
            data.ProductLocations.AddRange(chain);
            // Consecutive placements are joined by the Ethernet wire, making one chain of 23
            // devices.
            for (int i = 1; i < chain.Count; i++)
                data.Connections.Add(new Edge { ID = Guid.NewGuid(), From = chain[i - 1], To = chain[i], WireDefinition = wire.ID, Wire = new Entity { ID = Guid.NewGuid() } });

            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), "nECY Daisy Chain Limit Audit"));
            // Reported as an Error, unlike the buspower and loop warnings.
            Assert.Equal(AuditMessage.MessageType.Error, msg.Type);
        }

        [Fact]
        public void AirRoomLimit_FlagsAFewHeavilyWeightedDevices()
        {
            // A 20 by 20 square room with a ceiling height of 9.
            var room = new Room
            {
                ID = Guid.NewGuid(), Name = "Office", CeilingHeight = 9,
                Verticies = new[] { new Vector3(0, 0, 0), new Vector3(20, 0, 0), new Vector3(20, 20, 0), new Vector3(0, 20, 0) }
            };
            var data = new AuditData { Rooms = { room } };
            var device = Def(ProductDefinition.ProductType.Control, "AIR HUB");
            data.ProductDefinitions.Add(device);
            data.DeviceProperties[device.ID] = new ConnectivityProperties { IsnLightAir = true, NetworkSize = 64 };
            data.ProductCounts[device.ID] = 3;
            // At x = 2, 7 and 12 with y = 2, all inside the room's 0-to-20 square.
            var at = Enumerable.Range(0, 3).Select(i => new ProductLocation { ID = Guid.NewGuid(), ProductID = device.ID, Position = new Vector3(5 * i + 2, 2, 8) }).ToList();
            data.ProductLocations.AddRange(at);
            // RoomProducts ties the placements to the room by their location IDs.
            data.RoomProducts[room.ID] = at.Select(l => l.ID).ToList();

            // Three devices of network size 64 make 192, over the limit of 128.
            var msg = Assert.Single(From(Factory.CreateAuditProvider(rulesDir).PerformAudit(data), "nLight AIR Devices Room Limit"));
            // The message points at the room, not at the devices.
            Assert.Equal(new Entity[] { room }, msg.Entities);
        }

        [Fact]
        public void RoomAudits_FlagNestedRoomsAndBlankNames()
        {
            // A square with its corner at (x, x) and the given side length; the vertices go around
            // the perimeter in order.
            Room Square(double x, double size, string name) => new Room
            {
                ID = Guid.NewGuid(), Name = name, CeilingHeight = 9,
                Verticies = new[] { new Vector3(x, x, 0), new Vector3(x + size, x, 0), new Vector3(x + size, x + size, 0), new Vector3(x, x + size, 0) }
            };
            var outer = Square(0, 20, "Office");
            // Spans 2 to 8 on both axes, wholly inside 0 to 20, so the inner room is the one
            // flagged.
            var inner = Square(2, 6, "Closet");
            var data = new AuditData { Rooms = { outer, inner } };
            var msgs = Factory.CreateAuditProvider(rulesDir).PerformAudit(data);

            Assert.Equal(new Entity[] { inner }, Assert.Single(From(msgs, "Room Within Room Audit")).Entities);

            // Squares spanning 0 to 10 and 50 to 60 don't overlap, and the second room's name is a
            // single space.
            data.Rooms = new List<Room> { Square(0, 10, "Office"), Square(50, 10, " ") };
            // A new provider is built for the new rooms.
            msgs = Factory.CreateAuditProvider(rulesDir).PerformAudit(data);
            Assert.Empty(From(msgs, "Room Within Room Audit"));
            // A name made only of whitespace counts as blank.
            Assert.Equal(new Entity[] { data.Rooms[1] }, Assert.Single(From(msgs, "Room Name Audit")).Entities);
        }

        [Fact]
        public void Connectivity_MatchesBrandPrefixAndExclusions()
        {
            var conn = Factory.CreateConnectivity(rulesDir);
            // Starts with 'lum' and contains no 'air', so the first connectivity row applies.
            var wired = Def(ProductDefinition.ProductType.Luminaire, "LUM 2X4 N80");
            // The manufacturer is changed from Def's default, and the test still expects the row
            // to match.
            wired.Manufacturer = "Sensor Switch";
            var props = conn.DetermineConnectivityProperties(wired);
            Assert.True(props.IsnLight);
            // CAT5nLight '2' becomes a CAT5 rule with a count of 2.
            Assert.Equal(2, props.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count);
            // LV '1' gives a low-voltage maximum of 1. A wire with no rule, such as DALI here,
            // answers −1.
            Assert.Equal(1, conn.MaxConnectionsOnWire(wired, WireConnectionRule.ConnectionWire.LowVoltage));
            Assert.Equal(-1, conn.MaxConnectionsOnWire(wired, WireConnectionRule.ConnectionWire.DALI));

            // Excluded from the first row by AndNotContain; an out-of-range device count becomes 1.
            var air = Def(ProductDefinition.ProductType.Luminaire, "LUM AIR");
            // The second row sets no wires, hence the empty rules.
            props = conn.DetermineConnectivityProperties(air);
            Assert.True(props.IsnLightAir);
            Assert.Empty(props.WireConnectionRules);
            Assert.Equal(1, props.NetworkSize);

            // No row matches 'OTHER', and a luminaire without a row gets null.
            Assert.Null(conn.DetermineConnectivityProperties(Def(ProductDefinition.ProductType.Luminaire, "OTHER")));

            // A control takes its row's flags and wires; one without a row has none, and is Air by its catalog.
            props = conn.DetermineConnectivityProperties(Def(ProductDefinition.ProductType.Control, "LUM CTL"));
            Assert.True(props.IsnLight);
            Assert.Equal(2, props.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count);
            props = conn.DetermineConnectivityProperties(Def(ProductDefinition.ProductType.Control, "OTHER RES7N"));
            Assert.True(props.IsnLightAir && !props.IsnLight);
            Assert.Empty(props.WireConnectionRules);
            // A rules folder that does not exist yields no properties, even for a catalog that
            // matched above.
            Assert.Null(Factory.CreateConnectivity(Path.Combine(rulesDir, "none")).DetermineConnectivityProperties(wired));
        }

        [Fact]
        public void BusPower_ReadsRowsAndFallsBackToDefaults()
        {
            var power = Factory.CreateBusPowerRules(rulesDir);
            var isolator = power.GetProductRule("NIB CAT5", BuspowerRule.Kind.nLight);
            // The isolator has no power of its own, blocks power, and does not power both ways.
            Assert.Equal((0.0, true, false), (isolator.Buspower, isolator.BlocksPower, isolator.PowersBothWays));
            Assert.Equal(-3, power.GetProductRule("LUM 2X4", BuspowerRule.Kind.nLight).Buspower);
            // The other rule kind has no file in this test's folder, so even a known catalog gets
            // null.
            Assert.Null(power.GetProductRule("NIB CAT5", BuspowerRule.Kind.Fresco));
            // No prefix matches 'XYZ'.
            Assert.Null(power.GetProductRule("XYZ", BuspowerRule.Kind.nLight));

            // These defaults apply when no row does, and are chosen by the flags and the product
            // type. This combination gives a provider of 10 that powers both ways.
            var sensor = power.GetProductNLightBusPowerDefaults(true, false, ProductDefinition.ProductType.Control, false, false);
            Assert.Equal((10.0, true), (sensor.Buspower, sensor.PowersBothWays));
            // Setting the last flag makes the control a consumer of 3.
            Assert.Equal(-3, power.GetProductNLightBusPowerDefaults(true, false, ProductDefinition.ProductType.Control, false, true).Buspower);
            Assert.Equal(-3, power.GetProductNLightBusPowerDefaults(true, false, ProductDefinition.ProductType.Luminaire, false, false).Buspower);
            // A luminaire with the fourth flag set, or a control with the second flag set, gets 0.
            Assert.Equal(0, power.GetProductNLightBusPowerDefaults(true, false, ProductDefinition.ProductType.Luminaire, true, false).Buspower);
            Assert.Equal(0, power.GetProductNLightBusPowerDefaults(true, true, ProductDefinition.ProductType.Control, false, false).Buspower);
        }

        [Fact]
        public void MountingHeight_RuleInFeetElseDefaults()
        {
            var heights = Factory.CreateMountingHeightRules(rulesDir);
            var metric = new Units { LayoutUnits = Units.Length.Meters };
            // The 8 ft row converted for a metric layout: 8 × 0.3048 = 2.4384 m, compared to six
            // decimal places.
            Assert.Equal(8 * 0.3048, heights.DetermineMountingHeightProperties("LUM PEND", false, false, false, 3, metric), 6);
            // No pendant row applies, so the passed default of 3 comes back unconverted.
            Assert.Equal(3, heights.DetermineMountingHeightProperties("LUM 2X4", false, false, false, 3, metric));
            // With the first flag set, the answer is 4 whatever the passed default of 9.
            Assert.Equal(4, heights.DetermineMountingHeightProperties("NWSX", true, false, false, 9, new Units()));
            // With these flags the passed 9 is kept.
            Assert.Equal(9, heights.DetermineMountingHeightProperties("NBRG", false, true, true, 9, new Units()));
            // A null catalog with a default of 0 gives 10.
            Assert.Equal(10, heights.DetermineMountingHeightProperties(null, false, false, false, 0, new Units()));
        }

        [Fact]
        public void ProductTypes_AllFieldsMustPassAnyRuleWithin()
        {
            var rules = Factory.CreateProductRules(rulesDir);
            // Passes both kinds of rule. The manufacturer starts with 'Sensor' and contains the
            // rule's 'SWITCH' (matched regardless of case), and the catalog starts with 'wsx'.
            var wsx = new ProductDefinition { Catalog = "WSX PDT", Manufacturer = "Sensor Switch" };
            Assert.True(rules.ProdIsType("IsSensorSwitch", wsx));
            // A key with no rules passes every product.
            Assert.True(rules.ProdIsType("IsBridge", wsx));
            // The manufacturer rule fails, and the passing catalog rule does not make up for it.
            Assert.False(rules.ProdIsType("IsSensorSwitch", new ProductDefinition { Catalog = "WSX PDT", Manufacturer = "nLight" }));
            // 'NWSX' starts with neither 'cm' nor 'wsx'.
            Assert.False(rules.ProdIsType("IsSensorSwitch", new ProductDefinition { Catalog = "NWSX", Manufacturer = "Sensor Switch" }));
            // A key that is absent from the file gives false.
            Assert.False(rules.ProdIsType("IsFresco", wsx));
            // With no folder, every key gives false, even the one without rules.
            Assert.False(Factory.CreateProductRules(null).ProdIsType("IsBridge", wsx));
        }
    }
}
