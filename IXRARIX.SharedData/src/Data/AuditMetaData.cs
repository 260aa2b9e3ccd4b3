/*
 * Describes one audit check: its name and category, whether the user may ignore it, and whether
 * the user has.
 */
namespace IXRARIX.SharedData.Data
{
	public class AuditMetaData
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public Kind Category { get; set; }
		public bool CanIgnore { get; set; }
		public bool UserIgnored { get; set; } = false;
		public enum Kind
		{
			General,
			Fresco,
			nLight,
			DMX,
			NLightAir,
			Rooms,
			Emergency,
			SensorSwitch,
			Advanced
		}
		public AuditMetaData()
		{ }
	}
}
