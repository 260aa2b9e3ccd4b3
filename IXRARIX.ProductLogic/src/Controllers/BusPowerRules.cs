/*
 * Loads catalog-matching bus power rows from up to three JSON files in one directory, one list
 * each for nLight, nLightAir and Fresco. It turns the first row matching a catalog number into a
 * BuspowerRule: GetProductRule picks the list by kind, DetermineBusPowerRule scans it, and
 * BusPowerRow parses its string fields into a number and flags. GetProductNLightBusPowerDefaults
 * gives fixed nLight values that need no file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.SharedData.Interfaces;
using IXRARIX.SharedData.Data;
using System.IO;

namespace IXRARIX.ProductLogic.Controllers
{
    public class BusPowerRules : IBusPowerRules
    {
        /// <summary>
        /// Every value is kept as the string read from JSON; the methods below parse on demand and
        /// treat empty or unparseable text as 0 or false.
        /// </summary>
        public class BusPowerRow
        {
            public string StartsWith { get; set; }
            public string AndContains { get; set; }
            public string AndNotContain { get; set; }
            public string PowerAdded { get; set; }
            public string PowerUsed { get; set; }
            public string StopsPower { get; set; }
            public string Note { get; set; }
            public string PowersBothWays { get; set; }

            /// <summary>
            /// bool.TryParse accepts only true or false, case-insensitively; any other text leaves
            /// the result false.
            /// </summary>
            public bool ProvidesPowerBothWays()
            {
                bool providespower = false;
                if (!string.IsNullOrEmpty(PowersBothWays))
                {
                    bool.TryParse(PowersBothWays, out providespower);
                }
                return providespower;
            }

            /// <summary>
            /// Sums PowerAdded and PowerUsed, each parsed with the current culture; a field that
            /// fails to parse adds 0. Example: PowerAdded "10" with PowerUsed empty gives 10, and
            /// PowerAdded "2" with PowerUsed "-3" gives -1.
            /// </summary>
            public double GetBusPowerValue()
            {
                double busPowerValue = 0;
                if (!string.IsNullOrEmpty(this.PowerAdded))
                {
                    double value = 0;
                    double.TryParse(PowerAdded, out value);
                    busPowerValue = busPowerValue + value;
                }
                if (!string.IsNullOrEmpty(this.PowerUsed))
                {
                    double value = 0;
                    double.TryParse(PowerUsed, out value);
                    busPowerValue = busPowerValue + value;
                }
                return busPowerValue;
            }
            public bool BlocksBusPower()
            {
                bool blocksBusPower = false;
                if (!string.IsNullOrEmpty(this.StopsPower))
                {
                    bool.TryParse(StopsPower, out blocksBusPower);
                }
                return blocksBusPower;
            }
        }

        public static string busPowerFilename = "busPower.json";
        public static string frescoBusPowerFilename = "frescoBusPower.json";
        public static string nLightAirBusPowerFilename = "nLightAirBusPower.json";


        /// <summary>
        /// Each list stays null when its file is absent or the constructor got a null directory.
        /// </summary>
        public List<BusPowerRow> busPowerRules;
        public List<BusPowerRow> frescoBusPowerRules;
        public List<BusPowerRow> nLightAirBusPowerRules;

        /// <summary>
        /// Each file is optional and checked with File.Exists first, because ReadNoteJSON throws
        /// when its file is missing.
        /// </summary>
        public BusPowerRules(string jsonDirectory)
        {
            if (jsonDirectory == null) { return; }

            string filepath = Path.Combine(jsonDirectory, busPowerFilename);
            if (File.Exists(filepath))
            {
                busPowerRules = JsonRules.ReadNoteJSON<BusPowerRow>(filepath);
            }

            string frescoFilePath = Path.Combine(jsonDirectory, frescoBusPowerFilename);
            if (File.Exists(frescoFilePath))
            {
                frescoBusPowerRules = JsonRules.ReadNoteJSON<BusPowerRow>(frescoFilePath);
            }

            string nLationAirfilepath = Path.Combine(jsonDirectory, nLightAirBusPowerFilename);
            if (File.Exists(nLationAirfilepath))
            {
                nLightAirBusPowerRules = JsonRules.ReadNoteJSON<BusPowerRow>(nLationAirfilepath);
            }
        }

        /// <summary>
        /// Returns null when catalog is null, the kind has no list, that list was not loaded, or no
        /// row matches. The type patterns fail on null, which covers the last two cases.
        /// </summary>
        public BuspowerRule GetProductRule(string catalog, BuspowerRule.Kind kind)
        {
            if (catalog !=null && GetRules(kind) is List<BusPowerRow> rules &&
                DetermineBusPowerRule(catalog,rules) is BusPowerRow foundRule)
            {
                var buspower = foundRule.GetBusPowerValue();
                var blocks = foundRule.BlocksBusPower();
                var provides = foundRule.ProvidesPowerBothWays();
                return new BuspowerRule(kind, buspower, blocks, provides);
            }
            return null;

        }

        /// <summary>
        /// Starts from nLight, 0, not blocking, one-way. Only a wired nLight product (not
        /// nLightAir) changes: a Control powers both ways with 10, or -3 when emergency, and a
        /// non-control that is not network level gets -3. Example: a non-emergency Control returns
        /// 10 with PowersBothWays true, while a network-level non-control keeps 0.
        /// </summary>
        public BuspowerRule GetProductNLightBusPowerDefaults(bool IsnLight, bool IsnLightAir, ProductDefinition.ProductType kind, bool IsNetworkLevel, bool emergency)
        {
            var rule = new BuspowerRule(BuspowerRule.Kind.nLight, 0, false, false);

            if (IsnLight && !IsnLightAir)
            {
                if (kind == ProductDefinition.ProductType.Control)
                {
                    rule.PowersBothWays = true;
                    if (emergency)
                    {
                        rule.Buspower = -3;
                    }
                    else
                    {
                        rule.Buspower = 10;
                    }
                }
                else if (!IsNetworkLevel)
                {
                    rule.Buspower = -3;
                    rule.BlocksPower = false;
                    rule.PowersBothWays = false;
                }
            }
            return rule;
        }

        /// <summary>
        /// Any kind other than these three yields null.
        /// </summary>
        List<BusPowerRow> GetRules(BuspowerRule.Kind kind)
        {
            switch (kind) {
                case BuspowerRule.Kind.nLight: return busPowerRules; 
                case BuspowerRule.Kind.nLightAir: return nLightAirBusPowerRules;
                case BuspowerRule.Kind.Fresco: return frescoBusPowerRules; 
            }
            return null;
        }

        /// <summary>
        /// Rows are tried in file order and the first full match wins, so a narrower row must come
        /// before a broader one with the same prefix. Only the catalog is lowercased, so row
        /// patterns match only when written in lowercase, and rows with an empty StartsWith never
        /// match. Example: for "ABC-12X" with rows {StartsWith "abc", AndNotContain "x"} then
        /// {StartsWith "abc"}, the first row is rejected and the second is returned.
        /// </summary>
        BusPowerRow DetermineBusPowerRule(string catalog, List<BusPowerRow> ruleSet)
        {
            if (string.IsNullOrEmpty(catalog)) { return null; }
            
            string c = catalog.ToLowerInvariant();
            if (ruleSet == null) { return null; }

            foreach (var busRule in ruleSet)
            {
                if (string.IsNullOrEmpty(busRule.StartsWith) || !c.StartsWith(busRule.StartsWith)) { continue; }
                bool foundMatch = true;
                if (!string.IsNullOrEmpty(busRule.AndContains) && !c.Contains(busRule.AndContains))
                {
                    foundMatch = false;
                }
                if (!string.IsNullOrEmpty(busRule.AndNotContain) && c.Contains(busRule.AndNotContain))
                {
                    foundMatch = false;
                }

                if (foundMatch)
                {
                    return busRule;
                }
            }

            return null;
        }
    }
}
