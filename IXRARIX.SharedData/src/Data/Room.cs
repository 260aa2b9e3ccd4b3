namespace IXRARIX.SharedData.Data
{
	/// <summary>
	/// A room outline that adds a ceiling height and a display name.
	/// </summary>
	public class Room : Line
	{
		public double CeilingHeight { get; set; }
		public string Name { get; set; } = "Room";

    }
}
