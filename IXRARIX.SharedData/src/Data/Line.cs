namespace IXRARIX.SharedData.Data
{
	/// <summary>
	/// A polyline entity; Room and the phase outlines are built on it.
	/// </summary>
	public class Line : Entity
	{
		public Vector3[] Verticies { get; set; }
	}
}
