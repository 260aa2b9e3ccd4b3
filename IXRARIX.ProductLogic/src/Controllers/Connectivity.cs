/*
 * Turns rows of a connectivity JSON table into ConnectivityProperties for a product. The
 * constructor loads the rows once. DetermineConnectivityProperties uses FindRule to find the first
 * row whose brand and catalog conditions fit, then has that row parse its text cells into flags,
 * network size, priority and per-wire connection limits. MaxConnectionsOnWire and
 * IsNLightCompatibile only read that result. With no table loaded every lookup gives null, so
 * those two callers return -1 or false.
 */
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace IXRARIX.ProductLogic.Controllers
{

    public class Connectivity : IConnectivity
    {
        /// <summary>
        /// Public, static and not readonly, so it can be changed before instances are built; the
        /// constructor joins it to the directory it is given.
        /// </summary>
        public static string connectivityFilename = "connectivity.json";

        /// <summary>
        /// One row as read from JSON, with every cell held as text until GetProperties types it.
        /// Brand, StartsWith, AndContains and AndNotContain choose the row in FindRule, the wire
        /// columns hold connection counts, and the rest are flags, a device count and a priority.
        /// </summary>
        private class ConnectivityRow
        {
            public string Brand { get; set; }
            public string StartsWith { get; set; }
            public string AndContains { get; set; }
            public string AndNotContain { get; set; }
            public string CAT5nLight { get; set; }
            public string CAT5Ethernet { get; set; }
            public string LV { get; set; }
            public string Line { get; set; }
            public string DMX { get; set; }
            public string DALI { get; set; }
            public string USB { get; set; }
            public string A4 { get; set; }
            public string ZeroTen { get; set; }
            public string PoE { get; set; }
            public string WS485 { get; set; }
            public string Fiber { get; set; }
            public string Modulus { get; set; }
            public string DC2DC { get; set; }
            public string DeviceCount { get; set; }
            public string NetworkLevel { get; set; }
            public string nLight { get; set; }
            public string nLightAir { get; set; }
            public string Battery { get; set; }
            public string JOT { get; set; }
            public string Priority { get; set; }

            /// <summary>
            /// Builds a new ConnectivityProperties from the cells; with WireRulesOnly the flags,
            /// network size and priority keep their defaults and only the wire dictionary is
            /// filled.
            /// </summary>
            public ConnectivityProperties GetProperties(bool WireRulesOnly = false)
            {
                var prop = new ConnectivityProperties();
                if (!WireRulesOnly)
                {
                    bool isNetworkLevel = false;
                    // TryParse yields false for text it cannot read, so a blank or misspelled cell
                    // counts as false rather than raising an error.
                    bool.TryParse(NetworkLevel, out isNetworkLevel);
                    bool nlight = false;
                    bool.TryParse(nLight, out nlight);
                    bool nlightair = false;
                    bool.TryParse(nLightAir, out nlightair);
                    bool battery = false;
                    bool.TryParse(Battery, out battery);
                    bool jot = false;
                    bool.TryParse(JOT, out jot);

                    prop.IsNetworkLevel = isNetworkLevel;
                    prop.IsnLight = nlight;
                    prop.IsnLightAir = nlightair;
                    prop.IsBatteryPowered = battery;
                    prop.IsJOT = jot;

                    // A blank cell leaves NetworkSize at its default. Unparsable text parses to 0,
                    // which is in range and kept; values outside 0..99, such as 150 or -3, become
                    // 1.
                    if (!string.IsNullOrEmpty(DeviceCount))
                    {
                        int count = 0;
                        int.TryParse(DeviceCount, out count);
                        if (count >= 0 && count < 100)
                        {
                            prop.NetworkSize = count;
                        }
                        else
                        {
                            prop.NetworkSize = 1;
                        }
                    }

                    // TryParse replaces the -1 with 0 on failure, and only a positive number is
                    // copied, so 0, negatives and junk leave Priority at its default.
                    int parsePriority = -1;
                    int.TryParse(Priority, out parsePriority);
                    if (parsePriority > 0)
                    {
                        prop.Priority = parsePriority;
                    }
                }

                // A wire gets an entry only when its cell is non-empty, and an unreadable number
                // still adds an entry with count 0. Each column has its own key, so Add never
                // meets a duplicate. Example: CAT5nLight "20" and DMX "abc" give CAT5 → 20 and DMX
                // → 0.
                prop.WireConnectionRules = new System.Collections.Generic.Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();

                if (!string.IsNullOrEmpty(CAT5nLight))
                {
                    int count = 0;
                    int.TryParse(CAT5nLight, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.CAT5, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(Line))
                {
                    int count = 0;
                    int.TryParse(Line, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.LineVoltage, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(DMX))
                {
                    int count = 0;
                    int.TryParse(DMX, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.DMX, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(DALI))
                {
                    int count = 0;
                    int.TryParse(DALI, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.DALI, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(USB))
                {
                    int count = 0;
                    int.TryParse(USB, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.USB, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(ZeroTen))
                {
                    int count = 0;
                    int.TryParse(ZeroTen, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.zero10, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(A4))
                {
                    int count = 0;
                    int.TryParse(A4, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.A4, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(LV))
                {
                    int count = 0;
                    int.TryParse(LV, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.LowVoltage, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(CAT5Ethernet))
                {
                    int count = 0;
                    int.TryParse(CAT5Ethernet, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.CAT5Ethernet, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(PoE))
                {
                    int count = 0;
                    int.TryParse(PoE, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.POE, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(WS485))
                {
                    int count = 0;
                    int.TryParse(WS485, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.WS485, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(Fiber))
                {
                    int count = 0;
                    int.TryParse(Fiber, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.Fiber, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(Modulus))
                {
                    int count = 0;
                    int.TryParse(Modulus, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.Modulus, new WireConnectionRule(count));
                }
                if (!string.IsNullOrEmpty(DC2DC))
                {
                    int count = 0;
                    int.TryParse(DC2DC, out count);
                    prop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.DC2DC, new WireConnectionRule(count));
                }

                return prop;
            }
        }

        /// <summary>
        /// Null when the constructor had no directory or the file was absent;
        /// DetermineConnectivityProperties then returns null for every product.
        /// </summary>
        System.Collections.Generic.List<ConnectivityRow> connectivityRules;

        public Connectivity(string jsonDirectory)
        {
            if (jsonDirectory == null)
                return;
            string filename = Path.Combine(jsonDirectory, connectivityFilename);
            if (File.Exists(filename))
                connectivityRules = ReadJsonConnectivityRules(filename);
        }

        private System.Collections.Generic.List<ConnectivityRow> ReadJsonConnectivityRules(string filename)
        {
            return JsonRules.ReadNoteJSON<ConnectivityRow>(filename);
        }

        /// <summary>
        /// Returns the row's count for the wire, or -1 when there are no properties or the row has
        /// no cell for that wire. Only wire rules are requested, so the flags are not parsed here.
        /// </summary>
        public int MaxConnectionsOnWire(ProductDefinition prod, WireConnectionRule.ConnectionWire wire)
        {
            var props = DetermineConnectivityProperties(prod, true);

            if (props != null && props.WireConnectionRules.ContainsKey(wire))
                return props.WireConnectionRules[wire].Count;
            else
                return -1;
        }

        public bool IsNLightCompatibile(ProductDefinition prod)
        {
            var props = DetermineConnectivityProperties(prod);
            return props != null && props.IsnLight;
        }

        /// <summary>
        /// Luminaires get properties only when a row matches, Controls always get an object even
        /// without one, and any other kind gets null. A wire-only luminaire result carries just the
        /// wire rules, with every other field left at its default.
        /// </summary>
        public ConnectivityProperties DetermineConnectivityProperties(ProductDefinition prod, bool WireRulesOnly = false)
        {
            if (connectivityRules == null || prod == null)
                return null;

            if (prod.Kind == ProductDefinition.ProductType.Luminaire && FindRule(prod) is ConnectivityRow matchingRule)
            {
                if (WireRulesOnly)
                {
                    var ret = new ConnectivityProperties();
                    var temp = matchingRule.GetProperties(WireRulesOnly);
                    ret.WireConnectionRules = temp.WireConnectionRules;
                    return ret;
                }
                return matchingRule.GetProperties(WireRulesOnly);
            }
            else if (prod.Kind == ProductDefinition.ProductType.Control)
            {
                // nLight AIR has no wire rules so we need to make sure we are returning all attributes correctly
                // we read in the default (aka nLight). We need to know if it is nLight AIR
                var connect = new ConnectivityProperties();
                // Null-conditional, so a control with no matching row continues with a blank
                // ConnectivityProperties.
                var defaults = FindRule(prod)?.GetProperties(WireRulesOnly);

                // Row flags, size and priority are copied only for a full request; a wire-only
                // request keeps the blank object.
                if (!WireRulesOnly && defaults != null)
                {
                    connect = defaults;
                }

                // AIR products
                if (!string.IsNullOrEmpty(prod.Catalog) && prod.Catalog.ToLowerInvariant().EndsWith("res7n"))
                {
                    // Set after the row's values are copied, so a catalog ending in res7n in any
                    // case is marked nLight AIR even when its row says otherwise or no row
                    // matched.
                    connect.IsnLightAir = true;
                }

                // Wire rules come from the row even on a wire-only request, or else an empty
                // dictionary, so MaxConnectionsOnWire can call ContainsKey without a null check.
                connect.WireConnectionRules = defaults?.WireConnectionRules ?? new System.Collections.Generic.Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();

                return connect;
            }

            return null;
        }

        /// <summary>
        /// The first row of the product's brand whose catalog conditions match; null when none
        /// does or the product has no catalog.
        /// </summary>
        private ConnectivityRow FindRule(ProductDefinition prod)
        {
            if (string.IsNullOrEmpty(prod.Catalog))
                return null;
            // fix for brc sensor switch
            string make = "";
            // The manufacturer is lowercased and trimmed before an exact Brand comparison, so
            // Brand cells must be lowercase to match. A null manufacturer keeps the empty string
            // and matches only rows with an empty Brand.
            if (prod.Manufacturer != null)
            {
                make = prod.Manufacturer.ToLowerInvariant().Trim();
                if (make == "sensor switch")
                    make = "nlight";
            }
            

            var makeApplicableRules = connectivityRules.Where(x => x.Brand == make);
            // Only the catalog is lowercased, not the row's conditions, so StartsWith, AndContains
            // and AndNotContain cells must be lowercase as well. Example: catalog "ABC-12" becomes
            // "abc-12" and matches StartsWith "abc" but not "ABC".
            var loweredProd = prod.Catalog.ToLowerInvariant();

            if (makeApplicableRules != null)
            {
                // Rows are tried in file order and the first to pass wins, so specific rows must
                // come before broader ones with the same prefix. A row with an empty StartsWith is
                // never chosen, while empty AndContains or AndNotContain cells add no condition.
                foreach (var matchingRule in makeApplicableRules)
                {
                    if (!string.IsNullOrEmpty(matchingRule.StartsWith) && loweredProd.StartsWith(matchingRule.StartsWith))
                    {
                        bool rulePass = true;

                        if (!string.IsNullOrEmpty(matchingRule.AndContains) && !loweredProd.Contains(matchingRule.AndContains))
                            rulePass = false;

                        if (!string.IsNullOrEmpty(matchingRule.AndNotContain) && loweredProd.Contains(matchingRule.AndNotContain))
                            rulePass = false;

                        if (rulePass)
                            return matchingRule;
                    }
                }
            }
            return null;
        }
    }
}
