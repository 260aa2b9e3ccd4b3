/*
 * Represents a fix offered for an audit message, linked back to that message and to the entities
 * it acts on. The first constructor makes a typed action. The second makes a named command and
 * sets Type to Command.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.SharedData.Data
{
	public class AuditQuickFix
	{
        public enum FixType
        {
			ChangeProduct,
			MountingHeight,
			Materials,
			MessageOnly,
			Command,
			SOO,
			Network,
		}

        public FixType Type { get; set; }
		public string Message { get; }

		public bool CanApplyAll { get; set; }
		public AuditMessage ParentAuditMsg { get; }
		public List<Entity> Entities { get; set; } = new List<Entity>();
		public object OptionalArgs { get; set; }
		public string CommandName { get; set; } = "";

		public bool UseTooltipEnt { get; set; } = false;

		public AuditQuickFix(string text, AuditMessage auditMessage, FixType fixType)
		{
			Message = text;
			ParentAuditMsg = auditMessage;
			Type = fixType;
		}
		public AuditQuickFix(string text, AuditMessage auditMessage, string commandName)
		{
			Message = text;
			ParentAuditMsg = auditMessage;
			Type = FixType.Command;
			CommandName = commandName;
		}

		/// <summary>
		/// Message and ParentAuditMsg are getter-only, so a copy must go through the constructor.
		/// Because the typed constructor is used, CommandName has to be copied explicitly.
		/// </summary>
		public AuditQuickFix CopyWithNewEnts(List<Entity> ents)
		{
			return new AuditQuickFix(Message, ParentAuditMsg, Type)
			{
				CanApplyAll = CanApplyAll,
				Entities = ents,
				OptionalArgs = OptionalArgs,
				CommandName = CommandName,
				UseTooltipEnt = UseTooltipEnt
			};
		}

		/// <summary>
		/// Registers an "Erase" command fix holding the edge's wire entity on msg and also returns
		/// it, so callers need not add it to msg again.
		/// </summary>
		public static AuditQuickFix AddEraseConnectionFixForNode(AuditMessage msg, Edge node)
		{
			if (node.GetWireEntities.Length > 0)
			{
				var erase = new AuditQuickFix("Erase wires", msg, "Erase");
				erase.Entities.AddRange(node.GetWireEntities);
				msg.AuditQuickFixes.Add(erase);
				return erase;
			}
			return null;
		}
	}
}
