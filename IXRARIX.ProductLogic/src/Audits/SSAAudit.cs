/*
 * Audits the rooms that hold SensorSwitch Air products, checking each room for a working mix of
 * luminaires and controls, for enough sensor power and for devices within reach of one another.
 * The constructor stores the product definitions and the room-to-location lookup, and PerformAudit
 * hands both to the static Logic method and then stamps the audit metadata on the resulting
 * messages. Logic first sorts the SSA definitions into lookup sets, then walks each room's
 * locations once to set flags and a power tally, and finally runs a bounded hop search outward
 * from one control in the room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Checks project for SSA products at bad distance from each other and for rooms without corresponding luminaires/controls.
    /// </summary>
    public class SSAAudit: Audit
    {

        /// <summary>
        /// Only definitions for which IsSSA is true are looked up in Logic; all other definitions
        /// are ignored.
        /// </summary>
        private IEnumerable<ProductInformation> productDefinitions;
        /// <summary>
        /// Each room key maps to the product locations inside it; rooms are also the entities
        /// attached to every message this audit raises.
        /// </summary>
        private Dictionary<Room, IEnumerable<ProductLocation>> roomLookup;

        /// <summary>
        /// Constructor for the SSA Audit class.
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="roomLookup">The dictionary of rooms and their corresponding lighting points in the model.</param>
        public SSAAudit(IEnumerable<ProductInformation> productDefinitions, Dictionary<Room,IEnumerable<ProductLocation>> roomLookup)
        {
            Info = new AuditMetaData { Name = "SensorSwitch Air Audits", Description = "Check that rooms with SensorSwitch Air products have both luminaires and controls and that SensorSwitch Air devices aren't too far apart.", Category = AuditMetaData.Kind.SensorSwitch };
            // Marks the audit as applying only when the project has SSA products.
            Requirements.HasSSA = true;
            this.productDefinitions = productDefinitions;
            this.roomLookup = roomLookup;
        }

        /// <summary>
        /// Call Logic with the proper data to perform the audit.
        /// </summary>
        /// <returns>A list of message describing the results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            // The base call runs before Logic, and Messages must be assigned before
            // AddMetaDataToMessages so the metadata reaches every message returned.
            base.PerformAudit();
            Messages = Logic(productDefinitions, roomLookup);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Performs the audit check on distances between SensorSwitch Air product locations, and checks that rooms with SSA luminaires also have SSA controls.
        /// </summary>
        /// <param name="productDefinitions">The enumerable of product definitions.</param>
        /// <param name="roomLookup">The dictionary of rooms and their corresponding lighting points in the model.</param>
        /// <returns>A list of messages describing the results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, Dictionary<Room, IEnumerable<ProductLocation>> roomLookup)
        {
            if(productDefinitions == null || roomLookup == null)
            {
                // The argument name is not passed, so the exception does not say which of the two
                // inputs was null.
                throw new ArgumentNullException();
            }
            List<AuditMessage> messages = new List<AuditMessage>();
            // An empty room lookup yields an empty message list without scanning the definitions.
            if(roomLookup.Count > 0)
            {
                // Dictionary.Add throws on a repeated key, so two SSA definitions sharing an ID
                // make the audit throw.
                Dictionary<Guid, ProductInformation> productDefLookup = new Dictionary<Guid, ProductInformation>();
                HashSet<Guid> fixtures = new HashSet<Guid>();
                HashSet<Guid> powerpacks = new HashSet<Guid>();
                foreach (ProductInformation pdef in productDefinitions)
                {
                    if (pdef.IsSSA())
                    {
                        productDefLookup.Add(pdef.ID, pdef);
                        if (pdef.IsSensorSwitchPowerPack())
                        {
                            // Definitions that pass IsSensorSwitchPowerPack go into the fixtures
                            // set, and the "cm" catalog prefix check below is case-insensitive and
                            // only reached when that test fails.
                            fixtures.Add(pdef.ID);
                        }
                        else if(pdef.Catalog != null && pdef.Catalog.ToLowerInvariant().StartsWith("cm"))
                        {
                            powerpacks.Add(pdef.ID);
                        }
                    }
                }
                // With no SSA definitions at all, no room can produce a message.
                if (productDefLookup.Count > 0)
                {
                    foreach (var kvp in roomLookup)
                    {
                        bool hasSync = false;
                        bool hasController = false;
                        bool hasExtraController = false;
                        int sensorPower = 0;
                        // Every SSA location in the room goes into this list, whatever its kind,
                        // so each of them must be reached by the hop search below.
                        List<ProductLocation> ssaLocations = new List<ProductLocation>();
                        ProductLocation ssaFirstLocation = null;
                        
                        foreach (ProductLocation location in kvp.Value)
                        {
                            if (productDefLookup.ContainsKey(location.ProductID))
                            {
                                ssaLocations.Add(location);
                                if (productDefLookup[location.ProductID].Kind == ProductDefinition.ProductType.Luminaire)
                                {
                                    hasSync = true;
                                }
                                else if(productDefLookup[location.ProductID].Kind == ProductDefinition.ProductType.Control)
                                {
                                    hasController = true;
                                    // Keeps the control with the smallest X coordinate as the
                                    // search start; on equal X the earlier one stays.
                                    if(ssaFirstLocation == null)
                                    {
                                        ssaFirstLocation = location;
                                    }
                                    else if(location.Position.X < ssaFirstLocation.Position.X)
                                    {
                                        ssaFirstLocation = location;
                                    }
                                    if (fixtures.Contains(location.ProductID))
                                    {
                                        hasExtraController = true;
                                        // Power tally example: one control from the fixtures set
                                        // and three from the powerpacks set give 2 - 3 = -1, which
                                        // triggers the power error below.
                                        sensorPower += 2;
                                    }
                                    else if (powerpacks.Contains(location.ProductID))
                                    {
                                        sensorPower--;
                                    }
                                }
                            }
                        }
                        if (hasController && hasSync)
                        {
                            int totalSensorDistance = 30;
                            int totalSensorHops = 3;
                            // Breadth-first search from the starting control: each hop moves every
                            // remaining location within 30 distance units of any frontier location
                            // into the next frontier.
                            List<ProductLocation> hopFrontiers = new List<ProductLocation>() { ssaFirstLocation };
                            ssaLocations.Remove(ssaFirstLocation);
                            // Stops after three hops, or sooner once all locations are reached or
                            // a hop finds nothing new. For devices on a line at X = 0, 25, 50, 75
                            // and 100, the hops reach 25, 50 and 75 in turn, and 100 stays
                            // unreached.
                            for (int i = 0; ssaLocations.Count > 0 && hopFrontiers.Count > 0 && i < totalSensorHops; i++)
                            {
                                List<ProductLocation> newHopFrontiers = new List<ProductLocation>();
                                foreach (ProductLocation hopFrontier in hopFrontiers)
                                {
                                    // Iterates over a copy because matched locations are removed
                                    // from the list inside the loop.
                                    foreach (ProductLocation location in ssaLocations.ToArray())
                                    {
                                        if (Vector3.Distance(hopFrontier.Position, location.Position) <= totalSensorDistance)
                                        {
                                            newHopFrontiers.Add(location);
                                            ssaLocations.Remove(location);
                                        }
                                    }
                                }
                                hopFrontiers = newHopFrontiers;
                            }
                            // Any location left unreached after the search raises only a warning
                            // for the room, not an error.
                            if(ssaLocations.Count > 0)
                            {
                                AuditMessage msg = new AuditMessage($"SensorSwitch Air devices possibly too far apart to communicate", new List<Entity>() { kvp.Key });
                                msg.Type = AuditMessage.MessageType.Warning;
                                msg.Description = "SensorSwitch Air devices too far apart";
                                AuditQuickFix quickFix = new AuditQuickFix("SensorSwitch Air devices need to be closer together", msg, AuditQuickFix.FixType.MessageOnly);
                                msg.AuditQuickFixes.Add(quickFix);
                                messages.Add(msg);
                            }
                        }
                        else if (hasSync)
                        {
                            AuditMessage msg = new AuditMessage("Room contains SensorSwitch Air luminaires, but lacks any corresponding controls", new List<Entity>() { kvp.Key });
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = "Room missing SensorSwitch Air Controls";
                            messages.Add(msg);
                        }
                        else if (hasController && !hasExtraController)
                        {
                            AuditMessage msg = new AuditMessage("Room contains SensorSwitch Air controls, but lacks any corresponding luminaires/power packs", new List<Entity>() { kvp.Key });
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = "Room missing SensorSwitch Air Luminaires";
                            messages.Add(msg);
                        }
                        // Checked separately from the branches above, so a room can get both a
                        // missing-device message and a power message.
                        if(sensorPower < 0)
                        {
                            AuditMessage msg = new AuditMessage($"Each power pack can only provide enough power for 2 sensors.", new List<Entity>() { kvp.Key });
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = "Not Enough Power for Sensors";
                            messages.Add(msg);
                        }
                    }
                }
            }
            return messages;
        }
    }
}
