using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Checks project for rooms with invalid (empty or whitespace-only) names.
    /// Rooms must have valid names to be successfully uploaded to the cloud.
    /// </summary>
    public class BadRoomNameAudit : Audit
    {
        private readonly IEnumerable<Room> rooms;

        /// <summary>
        /// Constructor for the BadRoomNameAudit class
        /// </summary>
        /// <param name="rooms">All rooms in the model.</param>
        public BadRoomNameAudit(IEnumerable<Room> rooms)
        {
            Info = new AuditMetaData { Name = "Room Name Audit", Description = "Checks if rooms have invalid (empty or whitespace) names that prevent cloud upload.", Category = AuditMetaData.Kind.Rooms };
            this.rooms = rooms;
        }

        /// <summary>
        /// Call Logic with the proper data to perform the audit.
        /// </summary>
        /// <returns>A list of message describing the results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(rooms);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Performs the audit check on room names to identify rooms that cannot be uploaded due to invalid names.
        /// </summary>
        /// <param name="rooms">The enumerable of rooms in the project.</param>
        /// <returns>A list of messages describing the results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<Room> rooms)
        {
            if (rooms == null)
            {
                throw new ArgumentNullException(nameof(rooms));
            }
            List<AuditMessage> messages = new List<AuditMessage>();

            // Find rooms with invalid names (empty or whitespace-only)
            List<Entity> roomsWithInvalidNames = rooms.Where(r => string.IsNullOrWhiteSpace(r.Name)).Cast<Entity>().ToList();

            if (roomsWithInvalidNames.Any())
            {
                AuditMessage msg = new AuditMessage("Invalid Room Name", roomsWithInvalidNames)
                {
                    Type = AuditMessage.MessageType.Error,
                    Description = "Rooms must have a valid (non-empty, non-whitespace) name before upload."
                };
                AddQuickFix(msg);
                messages.Add(msg);
            }

            return messages;
        }

        /// <summary>
        /// Adds a quick fix option that opens an input dialog for room renaming
        /// </summary>
        /// <param name="msg">The audit message to add the quick fix to.</param>
        private static void AddQuickFix(AuditMessage msg)
        {
            // The LineEdit fix is given every flagged room, so one rename action covers them all.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Rename room", msg, "LineEdit") { Entities = msg.Entities });
        }
    }
}
