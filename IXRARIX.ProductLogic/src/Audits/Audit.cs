/*
 * Base class for project audits. A subclass sets Info and the Requirements flags in its
 * constructor, and a caller asks ShouldPerformAudit whether the project qualifies. PerformAudit
 * then resets Messages, the subclass fills the list, and AddMetaDataToMessages stamps each message
 * with Info.
 */
using System.Collections.Generic;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
	public class Audit
	{
		public bool Ignored = false;

		internal List<AuditMessage> Messages = new List<AuditMessage>();
		internal ProjectHasProduct Requirements = new ProjectHasProduct(); 
		public AuditMetaData Info = new AuditMetaData();

		/// <summary>
		/// Each flag set true in Requirements demands the same flag be true on the project, while a
		/// false requirement places no condition. For example, Requirements.HasNlight true with
		/// project.HasNlight false returns false, whatever the other flags are.
		/// </summary>
		internal virtual bool ShouldPerformAudit(ProjectHasProduct project) 
		{
			if (project == null || Ignored == true)
			{
				return false;
			}
			if (Requirements.HasConnections == false || project.HasConnections == true)
			{
				if (Requirements.HasNlight == false || project.HasNlight == true)
				{
					if (Requirements.HasNetworkDevices == false || project.HasNetworkDevices == true)
					{
						if (Requirements.HasNlightAir == false || project.HasNlightAir == true)
						{
							if (Requirements.HasFresco == false || project.HasFresco == true)
							{
								if (Requirements.HasNURI == false || project.HasNURI == true)
								{
									if (Requirements.HasNDTC == false || project.HasNDTC == true)
									{
										if (Requirements.HasSSA == false || project.HasSSA == true)
										{
											if (Requirements.HasSensorSwitch == false || project.HasSensorSwitch == true)
											{
												return true; // Project has all the conditions we care about
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Subclasses call this first so the list starts empty before they assign their own
		/// results.
		/// </summary>
		public virtual List<AuditMessage> PerformAudit()
		{
			ClearMessages();

			return Messages;
		}

		// Sets the audit meta data as the source of every message.
		internal void AddMetaDataToMessages()
		{
			if (Messages != null && Info != null)
			{
				foreach (AuditMessage msg in Messages)
				{
					if (msg != null)
					{
						msg.Source = Info;
					}
				}
			}
		}

		/// <summary>
		/// Assigns a new list instead of emptying the old one, so a list handed out earlier keeps
		/// its messages.
		/// </summary>
		public void ClearMessages()
		{
			Messages = new List<AuditMessage>();
		}

		public List<AuditMessage> GetMessages()
		{
			if (Messages == null) Messages = new List<AuditMessage>();
			return Messages;
		}
	}
}
