/*
 * Audits for nLight AIR wireless designs; each appends AuditMessage entries to the inherited
 * Messages list, taking IDs from AuditMgr.IDs. The signal audit looks at each drawing's rooms and
 * sorts them using two inputs: their radio assignment in the project-wide AirConnectionTree, and
 * the signal strength the drawing's RFManager reports. It only does this once RF results are
 * current, and otherwise reports that calculations are missing. The limit audit counts the devices
 * linked to each non-gateway radio across the whole project. The adapter audit hands its product
 * pair to the audit manager.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    /// <summary>
    /// Reports three kinds of room for each drawing: rooms a radio could reach but that are not
    /// assigned, rooms assigned to a radio in another drawing, and rooms whose assigned radio gives
    /// them no signal.
    /// </summary>
    public class NlightAirRoomsHaveSignalAudit : Audit
    {
        public NlightAirRoomsHaveSignalAudit()
        {
            DisplayName = "nLight AIR Rooms Have Signal Audit";
            Description = "Check that assigned rooms have signal from the assigned radio (nLight AIR projects only).";

            canIgnore = false;

            requiresConnections = true;
            requiresNlightAir = true;
            requiresRF = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            foreach (BaseDesignerData designer in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Only access points whose DrawingID matches the current drawing count as its
                // radios; the query is deferred, so Count() and First() below each evaluate it
                // again against the connection tree.
                var radios = from x in IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetAllAccessPoints()
                             where x.DrawingID == designer.ID
                             select x;

                if (radios.Count() == 0)
                {
                    //No wireless devices
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Signal not calculated", designer.ID, new List<Entity>());
                    msg.Description = $"No radios in design";
                    msg.Type = AuditMessage.MessageType.Warning;
                    Messages.Add(msg);
                }
                else if (designer.RFMgr != null && !designer.RFMgr.Dirty && designer.RFMgr.AllDevicesCalced)
                {
                    // Rooms are sorted only when the RF manager exists, is not dirty and has
                    // calculated every device; otherwise the last branch reports an error instead.
                    List<Entity> no_connection = new List<Entity>();
                    List<Entity> missed_cross_connection = new List<Entity>();
                    List<Entity> no_signal_to_room = new List<Entity>();
                    // Only the first radio in the drawing is used to test unassigned rooms; if its
                    // entity is not found or is not a ProductInsert, unassigned rooms are never
                    // reported.
                    Entity radio = designer.EntMgr.GetEntity(radios.First().EntityID);
                    foreach (Room room in designer.EntMgr.GetAllRooms())
                    {
                        // A null result from GetRoomRadio becomes the default DrawingEntity, which
                        // the next line treats as having no assigned radio.
                        DrawingEntity room_radio = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, designer.ID) ?? default;
                        if (room_radio.Equals(default(DrawingEntity)))
                        {
                            // not assigned to a radio and there is a radio
                            if (radio != null)
                            {
                                if(radio is ProductInsert p)
                                {
                                    // An unassigned room is reported only when the first radio's
                                    // signal to it is something other than None, so it could be
                                    // served but stands alone; unassigned rooms out of that
                                    // radio's reach produce no message.
                                    if (designer.RFMgr.GetSignalStrengthToRoom(room.ID, p) != RFManager.SignalStrength.None)
                                    {
                                        no_connection.Add(room);
                                    }
                                }
                            }
                        }
                        else if (room_radio.DrawingID != designer.ID)
                        {
                            //assigned to a radio from a different design, skip it (it will get picked up in that design)
                            missed_cross_connection.Add(room);
                        }
                        else
                        {
                            //assigned to a radio, does it get a signal?
                            if(designer.EntMgr.GetProductInstance(room_radio.EntityID) is ProductInsert pi)
                            {
                                // The assigned radio was found in this drawing as a ProductInsert,
                                // and a None strength from it marks the room; a radio that is not
                                // a ProductInsert leaves the room unreported.
                                if (pi != null && designer.RFMgr.GetSignalStrengthToRoom(room.ID, pi) == RFManager.SignalStrength.None)
                                {
                                    no_signal_to_room.Add(room);
                                }
                            }
                        }
                    }

                    // Each non-empty list yields one warning holding all its rooms, so a drawing
                    // gets at most three messages from this branch, each carrying both quick
                    // fixes.
                    if (no_connection.Count > 0)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Rooms are not assigned", designer.ID, no_connection);
                        msg.Description = "These rooms are currently stand-alone";
                        msg.Type = AuditMessage.MessageType.Warning;
                        AddSignalQuickFix(msg);
                        Messages.Add(msg);
                    }
                    if(missed_cross_connection.Count > 0)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cross-design radio assignment", designer.ID, missed_cross_connection);
                        msg.Description = "Cross-design radio assignments won't be calculated";
                        msg.Type = AuditMessage.MessageType.Warning;
                        AddSignalQuickFix(msg);
                        Messages.Add(msg);
                    }
                    if(no_signal_to_room.Count > 0)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "No signal to room", designer.ID, no_signal_to_room);
                        msg.Description = "At least one device in room does not receive signal from assigned radio";
                        msg.Type = AuditMessage.MessageType.Warning;
                        AddSignalQuickFix(msg);
                        Messages.Add(msg);
                    }
                }
                else
                {
                    //signal not calculated for some reason
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Signal not calculated", designer.ID, new List<Entity>());
                    msg.Description = $"Calculations have not been run";
                    msg.Type = AuditMessage.MessageType.Error;
                    Messages.Add(msg);

                    // Cross-design assignments don't depend on RF results, so they are still
                    // collected here, but this message carries no quick fixes, unlike its twin in
                    // the calculated branch.
                    List<Entity> missed_cross_connection = new List<Entity>();
                    foreach (Room room in designer.EntMgr.GetAllRooms())
                    {
                        DrawingEntity room_radio = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, designer.ID) ?? default;
                        //maybe assigned to a radio
                        if (!room_radio.Equals(default(DrawingEntity)) && room_radio.DrawingID != designer.ID)
                        {
                            //assigned to a radio from a different design, skip it (it will get picked up in that design)
                            missed_cross_connection.Add(room);
                        }
                    }
                    if (missed_cross_connection.Count > 0)
                    {
                        AuditMessage cross_msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cross-design radio assignment", designer.ID, missed_cross_connection);
                        cross_msg.Description = "Cross-design radio assignments won't be calculated";
                        cross_msg.Type = AuditMessage.MessageType.Warning;
                        Messages.Add(cross_msg);
                    }
                }
            }
        }

        /// <summary>
        /// Both quick fixes name the same "ReviewRFConnections" action and differ only in
        /// OptionalArgs: "0" for the manual review and "3" for auto-reassignment.
        /// </summary>
        private void AddSignalQuickFix(AuditMessage msg)
        {            
            msg.AuditQuickFixes.Add(new AuditQuickFix("Manually Review Air Assignments", msg, "ReviewRFConnections") { OptionalArgs = "0" });
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-reassign nLight Air Assignments", msg, "ReviewRFConnections") { OptionalArgs = "3" });
        }
    }

    /// <summary>
    /// Raises an error for each non-gateway radio with more than 750 linked products; exactly 750
    /// passes. It checks every access point in the project's AIR connection tree rather than one
    /// drawing at a time, and places each message in the radio's own drawing.
    /// </summary>
    public class NlightAirRadioLimitAudit : Audit
    {
        public NlightAirRadioLimitAudit()
        {
            DisplayName = "nLight AIR Radio Limit Audit";
            Description = "Check that the number of nLight AIR devices assigned to a radio does not exceed the limit.";

            canIgnore = false;

            requiresConnections = true;
            requiresNlightAir = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (var x in IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetAllAccessPoints())
            {
                // Access points that don't resolve to a ProductInsert, or whose product is missing
                // from the schedule or is a gateway, are skipped.
                if (IXRARIX.Project.Project.Instance.GetEntity(x) is ProductInsert p)
                {
                    Product radio_product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(p.ProductID);
                    if (radio_product != null && !radio_product.IsGateway())
                    {
                        // A null result from GetAllLinkedProducts is treated like zero devices.
                        List<ProductInsert> connected_devices = IXRARIX.Project.Project.Instance.Connections.GetAllLinkedProducts(x.DrawingID, x.EntityID);
                        if (connected_devices != null && connected_devices.Count > 750)
                        {
                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "This radio cannot have over 750 devices connected to it", x.DrawingID, new List<Entity>() { p});
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = "radio has over 750 devices";
                            AddQuickFix(msg);

                            Messages.Add(msg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers only the auto-reassign action, with the same action name and OptionalArgs "3" as
        /// the signal audit's second quick fix.
        /// </summary>
        private void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-reassign nLight Air Assignments", msg, "ReviewRFConnections") { OptionalArgs = "3" });
        }
    }

    /// <summary>
    /// Flags direct NLTAIR-to-NLTAIR connections by passing this audit, the two product strings and
    /// "any" to AuditMgr.CheckForDisallowedProductConnection.
    /// </summary>
    public class NltairOnNltairAudit : Audit
    {
        public NltairOnNltairAudit()
        {
            DisplayName = "nLTAIR on nLTAIR Audit";
            Description = "Check for nLight AIR Adapters that are connected directly together.";

            canIgnore = false;

            requiresConnections = true;
            requiresNetworkDevices = true;
            requiresNlightAir = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            AuditMgr.CheckForDisallowedProductConnection(this, 
                                                        "NLTAIR", 
                                                        "NLTAIR", 
                                                        "any");
        }
    }
}
