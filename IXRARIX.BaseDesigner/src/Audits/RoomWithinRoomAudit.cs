/*
 * Flags rooms that have a vertex inside another room on the same drawing, using an ordered-pair
 * vertex containment test, and reports each room at most once per drawing as a warning with a
 * reshape quick fix.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class RoomWithinRoomAudit : Audit
    {
        public RoomWithinRoomAudit()
        {
            DisplayName = "Room Within Room Audit";
            Description = "Check for rooms that are within or overlapping with other rooms.";
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Project.BaseDesignerData bdd in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Rooms are fetched per drawing, so rooms on different drawings are never
                // compared.
                List<Room> rooms = bdd.EntMgr.GetAllType<Room>();
                List<int> roomsWithMessages = new List<int>();
                for (int i = 0; i < rooms.Count; i++)
                {
                    for (int j = 0; j < rooms.Count; j++)
                    {
                        // roomsWithMessages holds the IDs of rooms already reported, so a room
                        // inside two others gets one message. For a small room inside a larger
                        // one, only the small room is flagged, because none of the larger room's
                        // vertices fall inside it.
                        if (i != j && !roomsWithMessages.Contains(rooms[j].ID))
                        {
                            foreach (Vector3 vertex in rooms[j].Vertices)
                            {
                                if (GeometryUtilities.IsPointFullyInPolygon(rooms[i].Vertices, vertex))
                                {
                                    roomsWithMessages.Add(rooms[j].ID);
                                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Room Within Room", bdd.ID, new List<Drawing.Entity>() { rooms[j] });
                                    msg.Type = AuditMessage.MessageType.Warning;
                                    msg.Description = "Avoid nested or overlapping rooms";
                                    AddQuickFix(msg);
                                    Messages.Add(msg);
                                    // Stops at the first contained vertex, so one room pair yields
                                    // at most one message.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddQuickFix(AuditMessage msg)
        {
            // Binds the LineEdit quick fix to the flagged room through the message's entities.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Reshape room", msg, "LineEdit") { Entities = msg.Entities });
        }
    }
}
