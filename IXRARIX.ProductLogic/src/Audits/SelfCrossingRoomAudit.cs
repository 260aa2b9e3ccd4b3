using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;

namespace IXRARIX.ProductLogic.Audits
{
	/// <summary> Find rooms that cross themselves </summary>
	public class SelfCrossingRoomAudit : Audit
	{
		/// <summary> Rooms in the project </summary>
		IEnumerable<Room> rooms = null;

		/// <summary>
		/// Create a new test using the given rooms
		/// </summary>
		/// <param name="rooms"> Rooms to test </param>
		public SelfCrossingRoomAudit(IEnumerable<Room> rooms)
		{
			Info = new AuditMetaData
			{
				Name = "Self-Crossing Room Audit",
				Description = "Check for rooms whose boundaries cross themselves (cannot clip sensor patterns).",
				Category = AuditMetaData.Kind.Rooms
			};
			this.rooms = rooms;
		}

		/// <summary> Test all of the rooms for self intersections </summary>
		/// <returns> A list of overview messages for any rooms that conatin self-intersections </returns>
		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();
			Messages = Logic(rooms);
			AddMetaDataToMessages();
			return Messages;
		}

		internal static List<AuditMessage> Logic(IEnumerable<Room> rooms)
		{
			// Error on no rooms
			if (rooms == null)
			{
				// A null room list throws, while an empty one returns no messages.
				throw new ArgumentNullException();
			}

			List<AuditMessage> ret = new List<AuditMessage>();

			// Audit rooms for self crossing
			foreach (Room room in rooms)
			{
				if (IsSelfCrossing(room))
				{
					AuditMessage msg = new AuditMessage("Self-Crossing Room", new List<Entity> { room });
					msg.Type = AuditMessage.MessageType.Error;
					msg.Description = "Will not clip sensor patterns";
					AddQuickFix(msg);
					ret.Add(msg);
				}
			}

			return ret;
		}

		private static void AddQuickFix(AuditMessage msg)
		{
			msg.AuditQuickFixes.Add(new AuditQuickFix("Reshape room", msg, "LineEdit") { Entities = msg.Entities });
		}

		/// <summary> Test a single room for self intersections </summary>
		/// <param name="room"> Room to test </param>
		/// <returns> True if the given room shape has any self intersections </returns>
		private static bool IsSelfCrossing(Room room)
		{
			// Compare all lines against every other line
			for (int i = 0; i < room.Verticies.Length - 1 ; i++)
			{
				// Each pair is tested in both orders, which does not change the result.
				for (int j = 0; j < room.Verticies.Length - 1; j++)
				{
					// Ignore self to self compares
					if (j == i) continue;
					if (j + 1 == i) continue;
					if (j == i + 1) continue;
					// The modulo wraps around the closing joint. With 4 segments, segment 3 is
					// adjacent to segment 0 because (3+1)%4 is 0.
					if (((j + 1) % (room.Verticies.Length - 1)) == i) continue;
					if (((i + 1) % (room.Verticies.Length - 1)) == j) continue;
					
					// Check for an intersection
					if (MathHelper.DoSegmentsIntersect(room.Verticies[i], room.Verticies[i + 1], room.Verticies[j], room.Verticies[j + 1]))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
