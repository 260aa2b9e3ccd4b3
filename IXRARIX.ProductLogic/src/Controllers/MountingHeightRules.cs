/*
 * Chooses a device mounting height from a catalog-matched JSON rule list, falling back to fixed
 * heights or the project ceiling. The constructor loads the optional file, FindRule picks the
 * first matching row, and DetermineMountingHeightProperties applies the fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
    
namespace IXRARIX.ProductLogic.Controllers
{
    public class MountingHeightRules : IMountingHeightRules
    {
        public class MountingHeightRow
        {
            public string StartsWith { get; set; }
            public string AndContains { get; set; }
            public string AndNotContain { get; set; }
            public double MountingHeight { get; set; }
        }
        private static string filename = "mountingheight.json";


        /// <summary>
        /// Null when the directory is null or the file is missing; FindRule then matches nothing
        /// and only the fallbacks apply.
        /// </summary>
        List<MountingHeightRow> rules;
        public MountingHeightRules(string jsonDirectory)
        {
            if (jsonDirectory == null) { return; }
            string filepath = Path.Combine(jsonDirectory, filename);
            if (File.Exists(filepath))
            {
                this.rules = JsonRules.ReadNoteJSON<MountingHeightRow>(filepath);
            }
        }

        /// <summary>
        /// Precedence: first a matching rule's height, converted from feet; otherwise 4 ft for a
        /// switch or a network-level device that is not a bridge; otherwise 10 ft when
        /// projectCeiling is zero or negative; otherwise projectCeiling returned without
        /// conversion. Example: a bridge with no rule and projectCeiling 0 gets the converted 10
        /// ft.
        /// </summary>
        public double DetermineMountingHeightProperties(string catalog, bool isSwitch, bool isNetworkLevel, bool isBridge, double projectCeiling, Units units)
        {
            if (catalog!=null&&FindRule(catalog) is MountingHeightRow rule)
            {
                return units.ConvertFeetTo (rule.MountingHeight,true);
            }
            else if(isSwitch || (isNetworkLevel && !isBridge))
            {
                return units.ConvertFeetTo(4, true);
            }
            else  if(projectCeiling<=0)
            {
                return units.ConvertFeetTo(10, true);
            }
            return projectCeiling;
        }
        /// <summary>
        /// Matches the same way as the bus power rows: lowercased catalog, rows in file order,
        /// prefix required, then AndContains and AndNotContain. foundMatch is reset for each row
        /// whose prefix matches.
        /// </summary>
        private MountingHeightRow FindRule(string catalog)
        {
            if (string.IsNullOrEmpty(catalog))
            {
                return null;
            }

            string c = catalog.ToLowerInvariant();
            if (this.rules == null)
            {
                return null;
            }
            bool foundMatch = false;
            foreach (MountingHeightRow busRule in this.rules)
            {
                if (string.IsNullOrEmpty(busRule.StartsWith) || !c.StartsWith(busRule.StartsWith))
                {
                    continue;
                }
                foundMatch = true;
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
