/*
 * Describes one audit finding: its severity, the audit that raised it, the entities it concerns
 * and the fixes offered for it.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.SharedData.Data
{
	public class AuditMessage
	{
		public enum MessageType
		{
			Warning,
			Error
		}
		public AuditMetaData Source { get; set; }
		public MessageType Type { get; set; }
		public List<Entity> Entities { get; set; }
		public string Title { get; set; } = "Title";
		public string Description { get; set; } = "Description";
		public List<AuditQuickFix> AuditQuickFixes { get; set; } = new List<AuditQuickFix>();

		public AuditMessage()
		{ }
		/// <summary>
		/// Leaves Source null and Type at Warning, the first enum value.
		/// </summary>
		public AuditMessage(string title, List<Entity> ents)
		{
			Title = title;
			Entities = ents;
		}
	}
}
