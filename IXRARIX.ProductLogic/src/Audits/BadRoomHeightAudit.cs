using System;
using System.Collections.Generic;
using IXRARIX.SharedData.Data;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Checks project for rooms with a ceiling height grater that the allowed value.
    /// </summary>
    public class BadRoomHeightAudit: Audit
    {
        private readonly IEnumerable<Room> rooms;
        private readonly Units units;

        /// <summary>
        /// The two limits must stay equal in length: 100 ft is 30.48 m.
        /// </summary>
        const double MaxHeightFt = 100.0;
        const double MaxHeightM = 30.48;
        /// <summary>
        /// Constructor for the alert class
        /// </summary>
        /// <param name="rooms">All rooms in the model.</param>
        /// <param name="units">The unit system of the model.</param>
        public BadRoomHeightAudit(IEnumerable<Room> rooms, Units units)
        {
            Info = new AuditMetaData { Name = "Room Height Audit", Description = $"Checks if rooms exceed the maximum allowed ceiling height ({Distance(units)}).", Category = AuditMetaData.Kind.Rooms };
            this.rooms = rooms;
            this.units = units;
        }

        /// <summary>
        /// Call Logic with the proper data to perform the audit.
        /// </summary>
        /// <returns>A list of message describing the results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(rooms, units);
            AddMetaDataToMessages();
            return Messages;
        }

        /// <summary>
        /// Performs the audit check on room ceiling heights.
        /// </summary>
        /// <param name="rooms">The enumerable of rooms in the project.</param>
        /// <param name="units">The unit system of the model.</param>
        /// <returns>A list of messages describing the results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<Room> rooms, Units units)
        {
            if (rooms == null)
            {
                throw new ArgumentNullException(nameof(rooms));
            }
            List<AuditMessage> messages = new List<AuditMessage>();

            // CeilingHeight is taken to be in the model's own units, so the limit is picked to
            // match them and no conversion is done.
            double maxAllowed = units.IsImperial ? MaxHeightFt : MaxHeightM;
            // The test is strictly greater, so a ceiling of exactly 100 ft or 30.48 m passes.
            List<Entity> badRooms = rooms.Where(r => r.CeilingHeight > maxAllowed).Cast<Entity>().ToList();
            // All offending rooms go into one message, not one message each.
            if (badRooms.Any())
            {
                AuditMessage msg = new AuditMessage("Room Height", badRooms)
                {
                    Type = AuditMessage.MessageType.Error,
                    Description = $"Room height exceeds the maximum allowed ({Distance(units)})."
                };
                AddQuickFix(msg, units);
                messages.Add(msg);
            }
            return messages;
        }

        private static string Distance(Units units)
        {
            // Both the descriptions and the quick fix use this text, so the limit shown always
            // matches the one tested.
            return units.IsImperial ? $"{MaxHeightFt} FT" : $"{MaxHeightM} M";
        }

        private static void AddQuickFix(AuditMessage msg, Units units)
        {
            // An Option fix only offers advice and does not change any height.
            AuditQuickFix fix = new AuditQuickFix($"Room ceiling height should not exceed {Distance(units)}", msg, AuditQuickFix.FixType.MessageOnly);
            msg.AuditQuickFixes.Add(fix);
        }
    }
}
