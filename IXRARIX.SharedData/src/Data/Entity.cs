using System;

namespace IXRARIX.SharedData.Data
{
	/// <summary>
	/// Base for anything placed in a drawing; DrawingID ties it to Drawing.ID.
	/// </summary>
	public class Entity
	{
		public Guid ID { get; set; }
		public Guid DrawingID { get; set; }
	}
}
