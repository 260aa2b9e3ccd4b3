/*
 * Finds rooms that have at least one vertex fully inside another room of the same drawing and
 * reports them all in one warning with a "Reshape room" quick fix. Logic tests every ordered pair
 * of rooms in each drawing and collects each offending room once in a shared list. If that list
 * stays empty, no message is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using IXRARIX.ProductLogic.Common;

namespace IXRARIX.ProductLogic.Audits
{
    public class RoomWithinRoomAudit : Audit
    {
        private IEnumerable<Room> rooms;
        public RoomWithinRoomAudit(IEnumerable<Room> rooms)
        {
            Info = new AuditMetaData()
            {
                Name = "Room Within Room Audit",
                Description = "Check for rooms that are within or overlapping with other rooms.",
                Category = AuditMetaData.Kind.Rooms
            };

            this.rooms = rooms;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(rooms);
            AddMetaDataToMessages();
            return this.Messages;
        }

        internal static List<AuditMessage> Logic(IEnumerable<Room> rooms)
        {

            if (rooms == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();
            List<Entity> errorEntities = new List<Entity>();

            var drwGroups = rooms.GroupBy(x => x.DrawingID);

            foreach(var d in drwGroups)
            {
                var drw = d.ToArray();

                for(int i  = 0; i < drw.Length; ++i)
                {
                    for(int j = 0; j < drw.Length; ++j)
                    {
                        // Both orders are tried because containment goes one way only. If room A
                        // is a 0–10 square and room B a 2–4 square, B's corners lie inside A, so B
                        // is flagged, while A's corners are not inside B. Rooms already flagged
                        // are skipped.
                        if (i != j && !errorEntities.Contains(drw[j]))
                        {
                            foreach (var v in drw[j].Verticies)
                            {
                                if (drw[i].Verticies.IsPointFullyInPolygon(v))
                                {
                                    errorEntities.Add(drw[j]);
                                    // One vertex inside is enough to flag the room, so the
                                    // remaining vertices are not checked.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The list covers all drawings, so the audit gives at most one message however many
            // rooms are flagged.
            if(errorEntities.Count > 0)
            {
                AuditMessage msg = new AuditMessage("Room Within Room", errorEntities);
                msg.Type = AuditMessage.MessageType.Warning;
                msg.Description = "Avoid nested or overlapping rooms";
                AddQuickFix(msg);
                messages.Add(msg);
            }

            return messages;
        }

        /// <summary>
        /// The quick fix targets the same entities as the message and uses the "LineEdit" action.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(
                    new AuditQuickFix("Reshape room", msg, "LineEdit")
                    {
                       Entities = msg.Entities
                    }
                );
        }
    }
}
