/*
 * Holds a product's connectivity settings: the wire types it takes, as WireConnectionRule objects
 * keyed by wire, and bus power rules keyed by the three name constants. Bus power rules load
 * lazily: GetBusPower calls InitializeBusPowerRules when none are loaded, and that method reads
 * rule files through the current project's JsonRuleLookup, creating it if missing. Lookups return
 * 0 or false instead of throwing when a dictionary, key or rule is missing. DeepCopy gives a copy
 * whose rule dictionaries are separate from the original's.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Products
{
    /// <summary>
    /// How a product joins networks: the wires it takes (with how many children on each), the
    /// bus power it gives or uses, and its network traits.
    /// </summary>
    public class ConnectivityProperties : DeviceProperties
    {
        /// <summary>
        /// These strings are the BusPowerRules keys; callers of GetBusPower pass one of them as
        /// ruleName.
        /// </summary>
        public const string nLightBusPower = "nLight Buspower";
        public const string nLightAirBusPower = "nLight Air Buspower";
        public const string FrescoBusPower = "Fresco Buspower";

        public ConnectivityProperties()
        {
            PropertyType = Kind.Connectivity;
            Name = "Connectivity";
            // Every constructor starts here, so NetworkSize is 1 unless it is set later.
            NetworkSize = 1;
        }

        /// <summary>
        /// A product that takes the one wire type given.
        /// </summary>
        public ConnectivityProperties(WireConnectionRule.ConnectionWire wire) : this()
        {
            // Any wire not in this dictionary gets 0 from GetMaxChildrenForWire.
            WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>
            {
                { wire, new WireConnectionRule(1) }
            };
        }

        public ConnectivityProperties(bool isNetworkLevel, int maxChildren, bool isnLight) : this()
        {
            IsNetworkLevel = isNetworkLevel;
            MaxChildren = maxChildren;
            IsnLight = isnLight;
        }

        public int MaxChildren { get; set; }
        public bool IsNetworkLevel { get; set; }
        public bool IsnLight { get; set; }
        public bool IsnLightAir { get; set; }
        public Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule> WireConnectionRules { get; set; }
        public int NetworkSize { get; set; }
        public Dictionary<string, BuspowerRule> BusPowerRules { get; set; }
        public bool IsJOT { get; set; }
        public bool IsBatteryPowered { get; set; }
        public int Priority { get; set; }
        public int DaliAddressCount { get; set; }

        /// <summary>
        /// Ports for the wire type; 0 when the product doesn't take it.
        /// </summary>
        public int GetMaxChildrenForWire(WireConnectionRule.ConnectionWire wire)
        {
            // A null dictionary, a missing wire and a null rule all give 0.
            if (WireConnectionRules != null && WireConnectionRules.TryGetValue(wire, out var rule) && rule != null)
                return rule.Count;
            return 0;
        }

        public bool CheckPrefersToBeParentForWire(WireConnectionRule.ConnectionWire wire)
        {
            // Gives false in the same missing cases as GetMaxChildrenForWire.
            return WireConnectionRules != null && WireConnectionRules.TryGetValue(wire, out var rule) && rule != null && rule.PrefersToBeParent;
        }

        /// <summary>
        /// Fills BusPowerRules from the project's bus power rule files for this product.
        /// </summary>
        public void InitializeBusPowerRules(Product product)
        {
            var project = IXRARIX.Project.Project.Instance;
            // Returns with BusPowerRules unchanged when there is no product or no project.
            if (product == null || project == null) return;
            // The lookup is created once and kept on the project, so later products reuse it along
            // with any power rules it has already read.
            project.JsonRuleLookup ??= new ReadJsonRules();
            var lookup = project.JsonRuleLookup;
            if (lookup.powerRules == null)
                lookup.ReadJsonBusPowerRules();
            // If reading left powerRules null, BusPowerRules stays as it was, possibly null.
            if (lookup.powerRules == null) return;
            // Replaces the whole dictionary. Only the first rule takes its blocks-power and
            // both-ways flags from the lookup; the other two set both flags to false.
            BusPowerRules = new Dictionary<string, BuspowerRule>
            {
                { nLightBusPower, new BuspowerRule(nLightBusPower, lookup.DetermineBusPowerProperties(product), lookup.DetermineBusPowerBlocksPower(product), lookup.DetermineBusPowerPowersBothWays(product)) },
                { nLightAirBusPower, new BuspowerRule(nLightAirBusPower, lookup.DetermineNLightAirBusPowerProperties(product), false, false) },
                { FrescoBusPower, new BuspowerRule(FrescoBusPower, lookup.DetermineFrescoBusPowerProperties(product), false, false) },
            };
        }

        public void GetBusPowerRulesFromJSON(Product product) => InitializeBusPowerRules(product);

        /// <summary>
        /// The named bus power of the product (loading the rules when not yet loaded); 0 when
        /// there is none.
        /// </summary>
        public double GetBusPower(Product product, string ruleName)
        {
            if (BusPowerRules == null)
                GetBusPowerRulesFromJSON(product);
            if (BusPowerRules != null && BusPowerRules.TryGetValue(ruleName, out var rule) && rule != null)
                return rule.Buspower;
            // Example: an unknown ruleName, or rules that could not be loaded, give 0.
            return 0;
        }

        public ConnectivityProperties DeepCopy()
        {
            // MemberwiseClone copies value members and shares reference members, so the two
            // dictionaries are rebuilt below to keep the copy's rule edits from reaching the
            // original.
            var copy = (ConnectivityProperties)MemberwiseClone();
            if (WireConnectionRules != null)
                copy.WireConnectionRules = WireConnectionRules.ToDictionary(p => p.Key, p => p.Value?.DeepCopy());
            if (BusPowerRules != null)
                copy.BusPowerRules = BusPowerRules.ToDictionary(p => p.Key, p => p.Value == null ? null : new BuspowerRule(p.Value.Name, p.Value.Buspower, p.Value.BlocksPower, p.Value.PowersBothWays));
            return copy;
        }
    }
}
