using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Checks project for devices with bad mounting heights.
    /// </summary>
    public class MountingHeightAudit: Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomLookup;
        private Units units;
        private IMountingHeightRules rules;
        private double projectCeiling;

        /// <summary>
        /// Creates the mounting height audit
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="units">The units to represent the distances in.</param>
        /// <param name="roomLookup">The dictionary of rooms and their corresponding lighting points in the model.</param>
        /// <param name="rules">An IMountingHeightRules implementation to get recommended mouting heights.</param>
        /// <param name="projectCeiling">The height of the ceiling in the project (lowest).</param>
        public MountingHeightAudit(IEnumerable<ProductInformation> productDefinitions, Dictionary<Room, IEnumerable<ProductLocation>> roomLookup, Units units, IMountingHeightRules rules, double projectCeiling)
        {
            Info = new AuditMetaData { Name = "Mounting Height Audit", Description = "Check for devices that are located at unusual heights.", Category = AuditMetaData.Kind.Rooms, CanIgnore = true };
            this.productDefinitions = productDefinitions;
            this.roomLookup = roomLookup;
            this.units = units;
            this.rules = rules;
            this.projectCeiling = projectCeiling;
        }

        /// <summary>
        /// Call Logic with the proper data to perform the audit.
        /// </summary>
        /// <returns>A list of messages describing the results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(productDefinitions, roomLookup, units, rules, projectCeiling);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Performs the audit check for devices with unusual mounting heights.
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="roomLookup">The dictionary of rooms and their corresponding lighting points in the model. </param>
        /// <param name="units">The units to represent the distances in.</param>
        /// <param name="rules">An IMountingHeightRules implementation to get recommended mouting heights.</param>
        /// <param name="projectCeiling">The height of the ceiling in the project (lowest).</param>
        /// <returns>A list of messages describing the results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, Dictionary<Room, IEnumerable<ProductLocation>> roomLookup, Units units, IMountingHeightRules rules, double projectCeiling)
        {
            // A negative project ceiling also throws ArgumentNullException, not an out-of-range
            // error.
            if (productDefinitions == null || roomLookup == null || units == null || rules == null || projectCeiling < 0.0)
            {
                throw new ArgumentNullException();
            }
            List<AuditMessage> messages = new List<AuditMessage>();

            foreach (Room room in roomLookup.Keys)
            {
                foreach (ProductLocation insert in roomLookup[room])
                {
                    // A linear search is done for each location. Locations whose definition is not
                    // found are skipped without any message.
                    ProductInformation prodDef = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault();
                    if (prodDef != null)
                    {
                        // Z is rounded to 2 decimals first, so tiny floating-point overshoots
                        // above the ceiling do not count as above it. For example, with a 10.0
                        // ceiling and Z = 10.004, the delta is 0.
                        double delta = room.CeilingHeight - Math.Round(insert.Position.Z, 2);
                        // Being above the ceiling comes first, so such a device never gets the
                        // recommended-height or below-ceiling message as well.
                        if (delta < 0)
                        {
                            AuditMessage msg = new AuditMessage("Above ceiling", new List<Entity>() { insert });
                            msg.Description = $"{prodDef.Catalog} is mounted above ceiling";
                            if (HasMountingHeightProperties(prodDef, rules, units))
                            {
                                AddQuickFix(msg, GetHeightHelper(rules, prodDef, projectCeiling, units));
                            }
                            else
                            {
                                AddQuickFix(msg, room.CeilingHeight);
                            }
                            messages.Add(msg);
                        }
                        else if (HasMountingHeightProperties(prodDef, rules, units))
                        {
                        
                            // The tolerance is 1 ft converted to model units. For example, a
                            // recommended 4.0 ft and Z = 5.2 gives 1.2 > 1, so it is flagged,
                            // while Z = 4.9 is not.
                            if (Math.Abs(GetHeightHelper(rules, prodDef, projectCeiling, units) - Math.Round(insert.Position.Z, 2)) > units.ConvertFeetTo(1.0,true))
                            {
                                AuditMessage msg = new AuditMessage("Not mounted at recommended height", new List<Entity>() { insert });
                                msg.Description = $"{prodDef.Catalog} is typically mounted at {GetHeightHelper(rules, prodDef, projectCeiling, units)}{units.UnitSymbol(true)} AFF";
                                AddQuickFix(msg, GetHeightHelper(rules, prodDef, projectCeiling, units));
                                messages.Add(msg);
                            }
                        }
                        else if (delta > units.ConvertFeetTo(1.0, true))
                        {
                            AuditMessage msg = new AuditMessage("Not mounted to ceiling", new List<Entity>() { insert });
                            msg.Description = $"{prodDef.Catalog} mounted {delta:0.0}{units.UnitSymbol(true)} below ceiling";
                            AddQuickFix(msg, room.CeilingHeight);
                            messages.Add(msg);
                        }
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Helper method to determine if the ProductDefinition and IMountingHeightRules passed have a valid and valid properties method
        /// </summary>
        /// <param name="prodDef">The ProductDefinition to get the mounting height properties from.</param>
        /// <param name="rules">The IMountingHeightRules to retrieve the proper mounting height properites from.</param>
        /// <param name="units">The Units to retrieve the proper mounting height properites from.</param>
        /// <returns>True if both the ProductDefinition and IMountingHeightRules are valid and have valid mounting height properties, false otherwise.</returns>
        private static bool HasMountingHeightProperties(ProductInformation prodDef, IMountingHeightRules rules, Units units)
        {
            bool hasMountingHeightProperties = false;
            if (prodDef != null && rules != null)
            {
                // Passing -1.0 as the ceiling and comparing the result with -1.0 tells whether a
                // rule exists, on the assumption that the rule gives back the ceiling it was
                // passed when it has no rule of its own.
                hasMountingHeightProperties = rules.DetermineMountingHeightProperties(prodDef.Catalog, prodDef.IsSwitch(), prodDef.IsNetworkLevel(), prodDef.IsBridge(), -1.0, units) != -1.0;
            }
            return hasMountingHeightProperties;
        }

        /// <summary>
        /// Helper method to determine the recommended mounting height of a component.
        /// </summary>
        /// <param name="rules">The IMountingHeightRules to retrieve the proper mounting height properites from.</param>
        /// <param name="product">The ProductDefintion to get the proper mounting height from.</param>
        /// <param name="projectCeiling">The height of the ceiling in the project (lowest).</param>
        /// <param name="units">The Units to retrieve the proper mounting height properites from.</param>
        /// <returns>The recommended mounting height. The project ceiling if no product is passed.</returns>
        private static double GetHeightHelper(IMountingHeightRules rules, ProductInformation product, double projectCeiling, Units units)
        {
            if (product != null)
            {
                return rules.DetermineMountingHeightProperties(product.Catalog, product.IsSwitch(), product.IsNetworkLevel(), product.IsBridge(), projectCeiling, units);
            }
            else
            {
                return projectCeiling;
            }
        }

        /// <summary>
        /// Helper method to add a quick fix for the AuditMessage passed.
        /// </summary>
        /// <param name="msg">The AuditMessage to add the quick fix to.</param>
        /// <param name="recommendedHeight">The mounting height to pass to the function to fix room height.</param>
        private static void AddQuickFix(AuditMessage msg, double recommendedHeight)
        {
            // The height is passed as text in OptionalArgs and uses the current culture's format.
            // CanApplyAll lets one fix be applied to every matching message.
            AuditQuickFix quickFix = new AuditQuickFix("Change Height", msg, AuditQuickFix.FixType.MountingHeight) { Entities = msg.Entities, CanApplyAll = true, OptionalArgs = $"{recommendedHeight}" };
            msg.AuditQuickFixes.Add(quickFix);
        }
    }
}
