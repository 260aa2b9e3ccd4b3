/*
 * Checks nLight AIR rooms and radios for NPS device limits. For each drawing and room from the
 * audit manager's room lookup, it counts inserts that carry an "NPS" attribute, notes NPS-capable
 * and EM products, and adds the NPS count to the room's radio. A room with an EM device but
 * nothing NPS-capable, or with more than three NPS inserts, gets an error. After all rooms are
 * counted, any radio whose NPS total across its rooms exceeds 50 gets an error on its insert.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class NPSAudits : Audit
    {
        public NPSAudits()
        {
            DisplayName = "NPS Audits";
            Description = "Perform audits related to NPS (Normal Power Sensing)";
            canIgnore = false;
            requiresNlightAir = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Drawing ID to radio entity ID to NPS count; a radio shared by several rooms
            // accumulates the counts of all of them.
            Dictionary<int, Dictionary<int, int>> drawingRadioIDLookup = new Dictionary<int, Dictionary<int, int>>();

            // Check missing NPS for group and total NPS in Group
            foreach (int drawID in AuditMgr.DrawingRoomLookup.Keys.ToArray())
            {
                // Drawings without drawing data are skipped and get no radio entry, so the radio
                // check below never looks at them.
                if (Project.Project.Instance.GetDrawingData(drawID) == null)
                {
                    continue;
                }

                drawingRadioIDLookup.Add(drawID, new Dictionary<int, int>());
                foreach(Drawing.Room room in AuditMgr.DrawingRoomLookup[drawID].Keys.ToArray())
                {
                    bool hasEM = false;
                    bool hasNPSCapable = false;
                    int count = 0;

                    int radioID = -1;
                    // A room with no radio keeps radioID at -1, so its NPS devices still count
                    // toward the room limit but not toward any radio total.
                    DrawingEntity? radioDrawEnt = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, drawID);
                    if (radioDrawEnt != null)
                    {
                        radioID = radioDrawEnt.Value.EntityID;
                        if (!drawingRadioIDLookup[drawID].ContainsKey(radioID))
                        {
                            drawingRadioIDLookup[drawID][radioID] = 0;
                        }
                    }

                    foreach (ProductInsert prodIns in AuditMgr.DrawingRoomLookup[drawID][room].ToArray())
                    {
                        // Only an insert with the "NPS" attribute counts as an NPS device; a
                        // product that merely can enable NPS satisfies the EM rule but adds
                        // nothing to the counts.
                        if(prodIns.Attributes != null && prodIns.Attributes.ContainsKey("NPS"))
                        {
                            count++;
                            hasNPSCapable = true;
                            if(radioID > 0)
                            {
                                drawingRadioIDLookup[drawID][radioID]++;
                            }
                        }
                        else
                        {
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(prodIns.ProductID);
                            if (prod != null)
                            {
                                if (prod.CanEnableNPS())
                                {
                                    hasNPSCapable = true;
                                }
                                else if (prod.IsnAirEMDevice())
                                {
                                    hasEM = true;
                                }
                            }
                        }
                    }

                    // Both messages are attached to the room; the too-many check runs only when
                    // the missing-NPS case does not apply. For example four NPS inserts in one
                    // room give count 4, which is over 3.
                    if (hasEM && !hasNPSCapable)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Missing NPS", drawID, new List<Drawing.Entity>() { room });
                        msg.Description = "Rooms that have an \"EM\" device in them require at least 1 \"NPS\" device in them";
                        msg.Type = AuditMessage.MessageType.Error;
                        Messages.Add(msg);
                    }
                    else if (count > 3)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Too many NPS", drawID, new List<Drawing.Entity>() { room });
                        msg.Description = "Can only have 3 NPS devices per nAir group";
                        msg.Type = AuditMessage.MessageType.Error;
                        Messages.Add(msg);
                    }
                }
            }

            // Check if a NLIC has more than 50 NPS Devices
            foreach(int drawID in drawingRadioIDLookup.Keys.ToArray())
            {
                foreach(int entityID in drawingRadioIDLookup[drawID].Keys.ToArray())
                {
                    // For example 30 NPS devices in one room and 25 in another on the same radio
                    // make 55 and fail.
                    if(drawingRadioIDLookup[drawID][entityID] > 50)
                    {
                        // No message is raised if the radio's insert can no longer be found.
                        Drawing.ProductInsert ins = Project.Project.Instance.GetProductInsert(drawID, entityID);
                        if(ins != null)
                        {
                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Too many NPS", drawID, new List<Drawing.Entity>() { ins });
                            msg.Description = "Each NECY can only support up to 50 NPS devices";
                            msg.Type = AuditMessage.MessageType.Error;
                            Messages.Add(msg);
                        }
                    }
                }
            }
        }
    }
}
