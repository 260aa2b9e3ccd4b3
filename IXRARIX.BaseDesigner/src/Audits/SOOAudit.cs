/*
 * Checks each room that has an assigned sequence of operations configuration against what the
 * room's products can actually do. For every drawing data with an entry in the AuditManager's
 * DrawingRoomLookup, the room's resolved products are used to generate a temporary configuration,
 * which is compared with the assigned one. Extra checks then add lines for a missing vacancy
 * switch, a missing non-vacancy relay, missing timeclock control and unwanted networking. All
 * findings for a room are joined into one SOO Mismatch warning. Rooms with no assigned
 * configuration are gathered into one SOO Unassigned warning per drawing.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class SOOAudit : Audit
    {
        public SOOAudit() : base()
        {
            this.DisplayName = "Sequence Of Operation Audits";
            this.Description = "Check that rooms in the project meet their assigned sequence of operations configuration.";
            canIgnore = true;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            foreach (BaseDesignerData data in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Unassigned collects this drawing's rooms that have no configuration, and it
                // starts empty for each drawing.
                List<Room> Rooms = data.EntMgr.GetAllType<Room>();
                List<Entity> Unassigned = new List<Entity>();

                // Drawings absent from DrawingRoomLookup are skipped entirely, so none of their
                // rooms are reported, not even as unassigned.
                if (AuditMgr.DrawingRoomLookup.ContainsKey(data.ID))
                {
                    Dictionary<Room, List<ProductInsert>> rmData = AuditMgr.DrawingRoomLookup[data.ID];

                    foreach (Room r in Rooms)
                    {
                        SOO2Configuration config = IXRARIX.Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(r.ID, data.ID);

                        if (config != null)
                        {
                            // A room with a configuration but no entry in the lookup produces no
                            // message.
                            if (rmData.ContainsKey(r))
                            {
                                List<ProductInsert> prodList = rmData[r];

                                // Products missing from the schedule are dropped first. Because &&
                                // binds tighter than ||, the result is true when any remaining
                                // product is a control with SOO attributes or a luminaire carrying
                                // occupancy sensor properties. When it is false, the room gets no
                                // mismatch checks at all.
                                bool productsPresent = Enumerable.Select(prodList, (p) =>
                                {
                                    return IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(p.ProductID);
                                }).Where((p) => { return p != null; })
                                .ToList().Any((p) => p.Type == Product.ObjectType.Control && p.SOOAttributes != null || p.Type == Product.ObjectType.Luminaire && p.Properties.Any((prop) => prop is OccupancySensorProperties));

                                bool switchDetected = false;
                                bool relayOrLightControlDetected = false;
                                bool hasLightControl = false;
                                // These casts unbox directly, so the configuration must hold bool
                                // values in the vacancy_mode, restricted_vacancy_mode and
                                // occupancy_mode cells.
                                bool vacancyMode = ((bool)config.GetCellValue("vacancy_mode") || (bool)config.GetCellValue("restricted_vacancy_mode"));
                                bool occupancyMode = (bool)config.GetCellValue("occupancy_mode");

                                foreach (var product in prodList) //go through products and determine if switch is present and relay/light control
                                {
                                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(product.ProductID);
                                    if (p == null)
                                        continue;

                                    // Only controls with SOO attributes can set the three
                                    // detection flags.
                                    if (p.Type == Product.ObjectType.Control && p.SOOAttributes != null)
                                    {
                                        if (vacancyMode)
                                        {
                                            // A switch counts only in vacancy mode. It is either a
                                            // device whose SOO attributes mark it as a switch, or
                                            // a product matching the manufacturer string tested
                                            // here whose category contains system controller, both
                                            // compared in lower case.
                                            if (p.SOOAttributes.SwitchDevice || (p.Manufacturer.ToLower() == "fresco" && p.Category.ToLower().Contains("system controller")))
                                            {
                                                switchDetected = true;
                                            }
                                        }

                                        // Any relay device for which IsnLightEnabled is true sets
                                        // relayOrLightControlDetected. hasLightControl also needs
                                        // occupancy mode and a catalog without " sa". For example,
                                        // a sole relay catalogued "XYZ SA" in occupancy mode
                                        // leaves hasLightControl false, which later adds the power
                                        // pack line.
                                        if (p.HasRelayProperty() && p.IsnLightEnabled()) //check occupancy mode and relay presence
                                        {
                                            relayOrLightControlDetected = true;

                                            if (occupancyMode && (p.Catalog == null || !p.Catalog.ToLower().Contains(" sa"))) //ignore -SA products, these have switch support
                                            {
                                                hasLightControl = true;
                                            }
                                        }
                                    }
                                }

                                if (productsPresent) //collect message value from product comparison
                                {
                                    int cfgID = 0;
                                    // The comparison configuration is built from the room's
                                    // current products. CompareConfigurations returns the
                                    // differing abilities as text, and a null or empty result is
                                    // treated as a match.
                                    SOO2Configuration tempConfig = RoomSOOGeneration.GenerateRoomSOOConfig(data, r, AuditMgr.DrawingRoomLookup, IXRARIX.Project.Project.Instance.SOO2Manager, false, ref cfgID, false);
                                    string message = SOO2DataManager.CompareConfigurations(config, tempConfig);

                                    if (vacancyMode && !switchDetected)
                                    {
                                        // Each extra requirement starts the text with the Missing
                                        // Abilities: header when nothing comes before it, then
                                        // appends its own line.
                                        if (string.IsNullOrEmpty(message))
                                            message = "Missing Abilities:";

                                        message += "\r\nREQUIRES SWITCH FOR VACANCY";
                                    }
                                    if (occupancyMode && relayOrLightControlDetected && !hasLightControl)
                                    {
                                        if (string.IsNullOrEmpty(message))
                                            message = "Missing Abilities:";

                                        message += "\r\nREQUIRES NON-VACANCY POWER PACK OR RELAY"; //power packs with no vacancy functionality (NE), and relays specifically handled
                                    }

                                    //search for timeclocks in projects

                                    //if Time of Day was configured, data should have Timeclock, or for this drawing, products connected to a timeclock somewhere in the project
                                    bool timeculockConfigured = false;
                                    // A time-of-day schedule counts as configured when either the
                                    // Schedule_On or the Schedule_Off cell holds a TimeOfDayEntry
                                    // that is not blank; other value types are ignored.
                                    object scheduleOn = config.GetCellValue("Schedule_On");
                                    if (scheduleOn is SOO2DataManager.TimeOfDayEntry)
                                    {
                                        SOO2DataManager.TimeOfDayEntry todValue = (SOO2DataManager.TimeOfDayEntry)scheduleOn;
                                        if (!todValue.IsBlank)
                                        {
                                            timeculockConfigured = true;
                                        }
                                    }

                                    scheduleOn = config.GetCellValue("Schedule_Off");
                                    if (scheduleOn is SOO2DataManager.TimeOfDayEntry)
                                    {
                                        SOO2DataManager.TimeOfDayEntry todValue = (SOO2DataManager.TimeOfDayEntry)scheduleOn;
                                        if (!todValue.IsBlank)
                                        {
                                            timeculockConfigured = true;
                                        }
                                    }
                                   
                                    // Only rooms with a configured schedule are searched for a
                                    // timeclock; if none is found, REQUIRES TIMECLOCK CONTROL is
                                    // appended.
                                    if (timeculockConfigured)
                                    {
                                        bool TimeclockFound = false;
                                        var connMgr = IXRARIX.Project.Project.Instance.Connections;
                                        // A radio for the room in the air connection tree counts
                                        // as timeclock coverage by itself, without looking at the
                                        // wired products.
                                        var roomRadio = connMgr.AirConnectionTree.GetRoomRadio(r.ID, data.ID);
                                        if (roomRadio != null)
                                        {
                                            TimeclockFound = true;
                                        }
                                        else
                                        {
                                            HashSet<ConnectionNode> PassedOverRuns = new HashSet<ConnectionNode>();
                                            foreach (var productInsert in prodList)
                                            {
                                                List<ConnectionNode> netConnNodes = IXRARIX.Project.Project.Instance.Connections.FindAllProductConnections(productInsert.ID, data.ID);
                                                // An unconnected product satisfies the check only if
                                                // it is itself a time clock control, and the first
                                                // such product ends the search.
                                                if (netConnNodes.Count <= 0)
                                                {
                                                    var prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productInsert.ProductID);
                                                    if (prod == null || !prod.IsTimeClockControl())
                                                        continue;

                                                    TimeclockFound = true;
                                                    break;
                                                }

                                                foreach (ConnectionNode node in netConnNodes)
                                                {
                                                    // Each connection node is walked up to its root, and
                                                    // the set keeps one root per run even when several
                                                    // room products share it.
                                                    ConnectionNode ancestor = node;
                                                    while (ancestor.Parent != null)
                                                    {
                                                        ancestor = ancestor.Parent;
                                                    }

                                                    PassedOverRuns.Add(ancestor);
                                                }
                                            }

                                            if (!TimeclockFound)
                                            {
                                                foreach (ConnectionNode node in PassedOverRuns)
                                                {
                                                    // Each collected run is then asked whether it has
                                                    // time-of-day control, and the first positive run
                                                    // ends the search.
                                                    if (AuditMgr.RunHasTimeOfDayControl(node))
                                                    {
                                                        TimeclockFound = true;
                                                        break;
                                                    }
                                                }

                                            }
                                        }

                                        if (!TimeclockFound)
                                        {
                                            if (string.IsNullOrEmpty(message))
                                                message = "Missing Abilities: ";

                                            message += "\r\nREQUIRES TIMECLOCK CONTROL";
                                        }
                                    }


                                    // Networking is flagged only when the assigned configuration
                                    // says not networked and the generated one says networked. A
                                    // non-bool value in either cell skips the check. The Unwanted
                                    // Abilities header goes on its own line after any missing
                                    // abilities.
                                    object networkConfigured = config.GetCellValue("Networked");
                                    if (networkConfigured is bool)
                                    {
                                        bool networkSetting = (bool)networkConfigured;
                                        if (!networkSetting) //if setting is a no
                                        {
                                            //get networked setting from tempconfig
                                            object tempNetConfig = tempConfig.GetCellValue("Networked");
                                            if (tempNetConfig is bool)
                                            {
                                                bool cellVal = (bool)tempNetConfig;
                                                if (cellVal) //if networked is indicated in the configuration
                                                {
                                                    if (!string.IsNullOrEmpty(message))
                                                        message += "\r\n";
                                                    message += "Unwanted Abilities:\r\nSHOULDN'T BE NETWORKED";
                                                }
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(message))
                                    {
                                        // The title passed here is replaced right after, and the
                                        // warning points at the room itself.
                                        AuditMessage message1 = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "", data.ID, new List<Entity>() { r });
                                        message1.Type = AuditMessage.MessageType.Warning;
                                        message1.Title = "SOO Mismatch";
                                        message1.Description = message;
                                        AddMisMatchQuickFix(message1);

                                        Messages.Add(message1);
                                    }

                                    // The generated configuration is discarded once its values
                                    // have been read, once per room checked.
                                    tempConfig.DeleteConfiguration();
                                }
                            }
                        }
                        else
                            Unassigned.Add(r);
                            
                    }

                    var configCount = IXRARIX.Project.Project.Instance.SOO2Manager.configurationCount;
                    // No unassigned warning is raised while the project has no SOO configurations
                    // at all; otherwise one warning lists every unassigned room of the drawing.
                    if (Unassigned.Count > 0 && configCount > 0)
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "SOO Unassigned", data.ID, Unassigned);
                        message.Type = AuditMessage.MessageType.Warning;
                        message.Description = "No SOO assigned";
                        AddUnassignedQuickFix(message);
                        Messages.Add(message);
                    }
                }
            }
        }

        /// <summary>
        /// The fix text depends on the literal words Missing and Unwanted appearing in the
        /// description, so changing the headers used above changes which advice is shown. When both
        /// are present, the two hints are joined by a newline and an indent.
        /// </summary>
        private void AddMisMatchQuickFix(AuditMessage msg)
        {
            string description = "";
            if (msg.Description.Contains("Missing"))
            {
                description += "Add products until SOO requirements are met. ";
            }
            if (msg.Description.Contains("Unwanted"))
            {
                if (!string.IsNullOrEmpty(description))
                    description += "\n    ";
                description += "Devices in room should be disconnected from the network.";
            }

            AuditQuickFix quickFix = new AuditQuickFix(description, msg, AuditQuickFix.FixType.MessageOnly);
            msg.AuditQuickFixes.Add(quickFix);
        }

        /// <summary>
        /// Offers four fixes for the unassigned rooms: the SOO fix type and three generation
        /// commands, by capability, by name and by room. The last three are marked CanApplyAll, and
        /// all four set UseTooltipEnt.
        /// </summary>
        private void AddUnassignedQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("SOO", msg, AuditQuickFix.FixType.SOO) { UseTooltipEnt = true });
            msg.AuditQuickFixes.Add(new AuditQuickFix("Generate SOOs by Capabilities", msg, "GenerateSOObyCapability") { CanApplyAll = true, UseTooltipEnt = true });
            msg.AuditQuickFixes.Add(new AuditQuickFix("Generate SOOs by Name", msg, "GenerateSOObyName") { CanApplyAll = true, UseTooltipEnt = true });
            msg.AuditQuickFixes.Add(new AuditQuickFix("Generate SOOs by Room", msg, "GenerateSOObyRoom") { CanApplyAll = true, UseTooltipEnt = true });
        }
    }
}
