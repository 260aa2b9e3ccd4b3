/*
 * Warns about rooms where some inserts carry a switch leg but required products do not. Required
 * products are control products with a relay property plus every luminaire. For each drawing that
 * has an entry in the audit manager's room lookup, every room found there is scanned. Any insert
 * with a non-blank SwitchZone attribute marks the room as having a leg, and required inserts whose
 * SwitchZone is missing or blank are collected. A room gets one warning only when both conditions
 * hold.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    /**
     * This audit looks at each room in the project, sees if there is at least 1 power pack or luminaire with a switch leg, and verifies
     * that all power packs and luminaires in that room have a switch leg.
     * */
    public class SwitchLegAudit : Audit
    {
        public SwitchLegAudit()
        {
            DisplayName = "Switch Leg Audit";
            Description = $"Check that all power packs and luminaires in a room contain a switch leg if at least 1 device in a room has a switch leg.";
            canIgnore = true;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Collect the IDs of products that need switch legs
            HashSet<int> productIDs = new HashSet<int>();
            foreach (var prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.Type == Product.ObjectType.Control)
                {
                    if(prod.HasRelayProperty())
                    {
                        productIDs.Add(prod.ID);
                    }
                }
                else if (prod.Type == Product.ObjectType.Luminaire)
                {
                    productIDs.Add(prod.ID);
                }
            }

            // Iterate over all main drawings
            foreach (var drawData in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                List<Room> rooms = drawData.EntMgr.GetAllType<Room>();
                // Drawings with no room lookup entry are skipped, and so are rooms missing from
                // that drawing's lookup.
                if (!AuditMgr.DrawingRoomLookup.ContainsKey(drawData.ID)) continue;
                var roomLookup = AuditMgr.DrawingRoomLookup[drawData.ID];
                foreach (var room in rooms)
                {
                    if (!roomLookup.ContainsKey(room)) continue;
                    // Run through the room to look for switch zone attributes
                    bool hasSwitchZoneInRoom = false;
                    List<Entity> badEnts = new List<Entity>();
                    // Inserts with null Attributes are skipped entirely, counting neither as
                    // having a leg nor as missing one. Example: luminaire A with SwitchZone "1"
                    // and luminaire B with none gives a warning listing B. If neither has a leg,
                    // the room reports nothing.
                    foreach (var pInsert in roomLookup[room])
                    {
                        if (pInsert.Attributes == null) continue;
                        if (pInsert.Attributes.ContainsKey("SwitchZone"))
                        {
                            var swZoneAttrib = pInsert.Attributes["SwitchZone"];
                            // The leg marker can come from any insert, not only from required
                            // products.
                            if (string.IsNullOrWhiteSpace(swZoneAttrib.Value))
                            {
                                if (productIDs.Contains(pInsert.ProductID))
                                {
                                    badEnts.Add(pInsert);
                                }
                            }
                            else
                            {
                                hasSwitchZoneInRoom = true;
                            }
                        }
                        else
                        {
                            if (productIDs.Contains(pInsert.ProductID))
                            {
                                badEnts.Add(pInsert);
                            }
                        }
                    }

                    // Rooms with no leg at all are not reported, however many required products
                    // they hold.
                    if (hasSwitchZoneInRoom && badEnts.Count > 0)
                    {
                        AuditMessage auditMsg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Switch Leg", drawData.ID, badEnts);
                        auditMsg.Type = AuditMessage.MessageType.Warning;
                        auditMsg.Description = "Products in room missing switch legs";
                        Messages.Add(auditMsg);
                    }
                }

                // OrderBy is stable, so messages with equal Description keep their insertion
                // order.
                Messages = Messages.OrderBy(x => x.Description).ToList();
            }
        }
    }
}
