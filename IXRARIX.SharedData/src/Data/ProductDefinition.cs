using System;

namespace IXRARIX.SharedData.Data
{
	/// <summary>
	/// Catalog data for one product; Catalog, Manufacturer and Category default to empty rather
	/// than null, so callers can read them directly.
	/// </summary>
	public class ProductDefinition
	{
		public enum ProductType
		{
			UnKnown,//Sometimes products we are given are unknown, such as when we just load in a drawing with products and dont have a catalog
			Control,
			Luminaire,
			Wire,
			Service
		}


		public Guid ID { get; set; }
		public ProductType Kind { get; set; }
		public bool IsCritical { get; set; }
		public bool IsEmergency { get; set; }
		public bool HasBatteryBackup { get; set; }
		public bool IsTunableWhite { get; set; }
		public string Catalog { get; set; } = string.Empty;
		public string Manufacturer { get; set; } = string.Empty;
		public string Category { get; set; } = string.Empty;//Primary & Secondary category of the product in the database JSON, seperated by a '|' ie "Control|Harvest
	}
}
