/*
 * Reports rooms whose names match regardless of letter case, with one warning per shared name that
 * lists every room carrying it.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Check for rooms which have the same name
    /// </summary>
    public class RoomNameRepeated : Audit
    {
        private IEnumerable<Room> rooms;


        public RoomNameRepeated(IEnumerable<Room> rooms)
        {
            Info = new AuditMetaData()
            {
                Name = "Room name repeated",
                Description = "Check for rooms that have the same name",
                Category = AuditMetaData.Kind.Rooms,
                CanIgnore = true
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

        /// <summary>
        /// performs the logic of finding any  rooms that have the same name
        /// </summary>
        /// <param name="rooms"></param>
        /// <returns></returns>
        internal static List<AuditMessage> Logic(IEnumerable<Room> rooms)
        {
            if (rooms == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();


            // Upper-casing the name makes the grouping case-insensitive. "Office" and "OFFICE"
            // both fall into group "OFFICE", which has two members and gives one warning described
            // as "OFFICE :Ignore if intended. Acts as one room".
            var gps = rooms.GroupBy(x => x.Name.ToUpper());

            foreach(var r in gps)
            {
                // A group with one member is a unique name and produces nothing, so an empty list
                // or a list of distinct names returns an empty message list.
                if(r.Count() > 1)
                {
                    AuditMessage msg = new AuditMessage("Rooms with same name", r.Select(x => (Entity)x).ToList());
                    msg.Type = AuditMessage.MessageType.Warning;
                    msg.Description = r.Key + " :Ignore if intended. Acts as one room";
                    messages.Add(msg);
                }
            }

            return messages;
        }
    }
}
