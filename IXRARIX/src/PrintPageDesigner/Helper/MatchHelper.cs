/*
 * Tests whether a catalog string and a manufacturer string satisfy a DetailRule. Matching is
 * case-insensitive, and null inputs are treated as empty strings. Each condition in both lists
 * must hold: a required prefix, every listed substring, and none of the excluded substrings. The
 * first failed check returns false, and null lists or fields are skipped.
 */
using IXRARIX.PrintPageDesigner.Class;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.Helper
{
    public static class MatchHelper
    {
        public static bool MatchesRule(string catalog, string manufacturer, DetailRule rule)
        {
            // Both inputs and every rule string are lowercased with the invariant culture, so
            // "ABC-12" matches a prefix of "abc".
            catalog = catalog?.ToLowerInvariant() ?? "";
            manufacturer = manufacturer?.ToLowerInvariant() ?? "";
            
            if (rule.CatalogRules != null)
            {
                foreach (var condition in rule.CatalogRules)
                {
                    if (!string.IsNullOrEmpty(condition.StartsWith))
                    {
                        if (!catalog.StartsWith(condition.StartsWith.ToLowerInvariant()))
                            return false;
                    }
                    // Every listed substring must appear; one missing substring fails the rule.
                    if (condition.Contains != null)
                    {
                        foreach (var substr in condition.Contains)
                        {
                            if (!catalog.Contains(substr.ToLowerInvariant()))
                                return false;
                        }
                    }
                    if (condition.DoesNotContain != null)
                    {
                        // A single excluded substring found in the catalog fails the rule.
                        if (condition.DoesNotContain.Any(dc => catalog.Contains(dc.ToLowerInvariant())))
                            return false;
                    }
                }
            }
            
            // The manufacturer checks repeat the catalog checks against the manufacturer string.
            if (rule.ManufacturerRules != null)
            {
                foreach (var condition in rule.ManufacturerRules)
                {
                    if (!string.IsNullOrEmpty(condition.StartsWith))
                    {
                        if (!manufacturer.StartsWith(condition.StartsWith.ToLowerInvariant()))
                            return false;
                    }
                    if (condition.Contains != null)
                    {
                        foreach (var substr in condition.Contains)
                        {
                            if (!manufacturer.Contains(substr.ToLowerInvariant()))
                                return false;
                        }
                    }
                    if (condition.DoesNotContain != null)
                    {
                        if (condition.DoesNotContain.Any(dc => manufacturer.Contains(dc.ToLowerInvariant())))
                            return false;
                    }
                }
            }

            // Reached when no check failed, including when both rule lists are null.
            return true;
        }
    }
}
