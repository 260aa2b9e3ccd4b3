/*
 * A placed instance of a product in a drawing, with its position, switch zone and a numeric ID.
 */
using System;

namespace IXRARIX.SharedData.Data
{
	public class ProductLocation : Entity
	{
		public Guid ProductID { get; set; }
		public Vector3 Position { get; set; } = new Vector3();
		public string SwitchZone { get; set; }
		public int VCUniqueID { get; set; }

	}
}
