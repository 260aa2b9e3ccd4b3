/*
 * Decides whether a product belongs to a named type by matching its catalog, manufacturer and
 * category against string rules read from a JSON file. Loading keys the rules by type name and
 * normalizes them once, lowercasing patterns and removing empty parts. ProdIsType then lowercases
 * the product's fields before testing them, so stored patterns and inputs meet in the same case.
 */
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace IXRARIX.ProductLogic.Controllers
{

    public class ProductTypeRules : IProductTypeRules
    {
        public static string prodTypeRulesFilename = "prodTypeRules.json";

        /// <summary>
        /// Rules for one type. A null list places no condition on its field, while a non-null list
        /// needs at least one of its rules to match.
        /// </summary>
        public class ProdTypeRule
        {
            public string Key;
            public List<StringRule> CatalogRules = null;
            public List<StringRule> ManufaturerRules = null;
            public List<StringRule> CategoryRules = null;
        }

        /// <summary>
        /// Every part present must hold: the prefix, every Contains entry, and no DoesNotContain
        /// entry. Comparison is case-sensitive; case folding is left to the loader and to
        /// ProdIsType.
        /// </summary>
        public class StringRule
        {
            public string StartsWith = null;
            public List<string> Contains = null;
            public List<string> DoesNotContain = null;

            /// <summary>
            /// Null input always fails, and null parts are skipped. Example: StartsWith "ab",
            /// Contains ["12"] and DoesNotContain ["x"] pass "ab-12" but fail "ab-12x" and "cd-12".
            /// </summary>
            public bool MeetsRule(string str)
            {
                if (str == null)
                    return false;
                if (StartsWith != null && !str.StartsWith(StartsWith))
                    return false;
                if (Contains != null)
                {
                    foreach (string ct in Contains)
                    {
                        if (!str.Contains(ct))
                            return false;
                    }
                }
                if (DoesNotContain != null)
                {
                    foreach (string ct in DoesNotContain)
                    {
                        if (str.Contains(ct))
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Null when there is no directory or file, the read gives null, or the list is empty;
        /// ProdIsType then returns false for every type.
        /// </summary>
        Dictionary<string, ProdTypeRule> prodTypeRules = null;

        public ProductTypeRules(string jsonDirectory)
        {
            if (jsonDirectory == null)
                return;
            var filename = Path.Combine(jsonDirectory, prodTypeRulesFilename);
            if (File.Exists(filename))
                prodTypeRules = ReadProductDefinitionTypeRules(filename);
        }

        private Dictionary<string, ProdTypeRule> ReadProductDefinitionTypeRules(string filename)
        {
            var inrules = JsonRules.ReadNoteJSON<ProdTypeRule>(filename);
            if (inrules == null)
                return null;
            if (inrules.Count > 0)
            {
                var ret = new Dictionary<string, ProdTypeRule>();
                foreach (var pr in inrules)
                {
                    // Rows with a null or blank key are dropped, and a repeated key keeps the last
                    // row read. Keys are stored as written and looked up case-sensitively.
                    if (pr != null && !string.IsNullOrWhiteSpace(pr.Key))
                    {
                        ret[pr.Key] = pr;
                        pr.CatalogRules = ValidateStringRules(pr.CatalogRules);
                        pr.ManufaturerRules = ValidateStringRules(pr.ManufaturerRules);
                        pr.CategoryRules = ValidateStringRules(pr.CategoryRules);
                    }
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Keeps only rules that have a prefix or a Contains list, so a rule with just
        /// DoesNotContain is discarded. It returns null rather than an empty list, which ProdIsType
        /// reads as no condition on that field. Example: [null, {DoesNotContain:["x"]}] becomes
        /// null.
        /// </summary>
        List<StringRule> ValidateStringRules(List<StringRule> original, bool forceLower = true)
        {
            if (original == null)
                return null;
            List<StringRule> ret = new List<StringRule>();
            foreach (var rule in original)
            {
                if (rule != null)
                {
                    if (rule.StartsWith != null || rule.Contains != null)
                    {
                        ValidateStringRule(rule, forceLower);
                        ret.Add(rule);
                    }
                }
            }
            if (ret.Count > 0)
                return ret;
            return null;
        }

        /// <summary>
        /// Changes the rule in place. Lists are walked backwards so RemoveAt does not shift entries
        /// still to be visited, and a list left empty becomes null so that MeetsRule skips it.
        /// </summary>
        void ValidateStringRule(StringRule rule, bool forceLower = true)
        {
            if (forceLower && rule.StartsWith != null)
                rule.StartsWith = rule.StartsWith.ToLowerInvariant();
            if (rule.Contains != null)
            {
                for (int i = rule.Contains.Count - 1; i >= 0; i--)
                {
                    if (rule.Contains[i] == null)
                        rule.Contains.RemoveAt(i);
                    else if (forceLower)
                        rule.Contains[i] = rule.Contains[i].ToLowerInvariant();
                }
                if (rule.Contains.Count <= 0)
                    rule.Contains = null;
            }
            if (rule.DoesNotContain != null)
            {
                for (int i = rule.DoesNotContain.Count - 1; i >= 0; i--)
                {
                    if (rule.DoesNotContain[i] == null)
                        rule.DoesNotContain.RemoveAt(i);
                    else if (forceLower)
                        rule.DoesNotContain[i] = rule.DoesNotContain[i].ToLowerInvariant();
                }
                if (rule.DoesNotContain.Count <= 0)
                    rule.DoesNotContain = null;
            }
        }

        /// <summary>
        /// Checks catalog, manufacturer and category in turn, and every list present must pass;
        /// within one list any single rule is enough. A known type whose lists are all null matches
        /// every product, while an unknown type, a missing table or a null argument gives false.
        /// </summary>
        public bool ProdIsType(string prodType, ProductDefinition prod)
        {
            if (prodType == null || prod == null)
                return false;
            if (prodTypeRules == null)
                return false;

            if (!prodTypeRules.ContainsKey(prodType))
                return false;
            
            // if no rules then true
            bool ret = true;

            if (prodTypeRules[prodType].CatalogRules != null)
            {
                // A product lacking a field that the type has rules for fails at once.
                if (prod.Catalog == null)
                    return false;
                ret = false;
                string prodlower = prod.Catalog.ToLowerInvariant();
                foreach (var rule in prodTypeRules[prodType].CatalogRules)
                {
                    if (rule.MeetsRule(prodlower))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
                return false;

            if (prodTypeRules[prodType].ManufaturerRules != null)
            {
                if (prod.Manufacturer == null)
                    return false;
                ret = false;
                string prodlower = prod.Manufacturer.ToLowerInvariant();
                foreach (var rule in prodTypeRules[prodType].ManufaturerRules)
                {
                    if (rule.MeetsRule(prodlower))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
                return false;

            if (prodTypeRules[prodType].CategoryRules != null)
            {
                if (prod.Category == null)
                    return false;
                ret = false;
                string prodlower = prod.Category.ToLowerInvariant();
                foreach (var rule in prodTypeRules[prodType].CategoryRules)
                {
                    if (rule.MeetsRule(prodlower))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
                return false;

            return ret;
        }
    }


}
