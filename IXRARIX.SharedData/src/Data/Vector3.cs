/*
 * A mutable 3D point with double coordinates. Distance gives the Euclidean distance: (0,0,0) to
 * (3,4,0) is 5.
 */
using System;

namespace IXRARIX.SharedData.Data
{
	public class Vector3
	{
		/// <summary>
		/// Leaves the point at the origin.
		/// </summary>
		public Vector3() { }
		public Vector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }


		public static double Distance(Vector3 v1, Vector3 v2)
		{
			return Math.Sqrt((v1.X - v2.X) * (v1.X - v2.X) + (v1.Y - v2.Y) * (v1.Y - v2.Y) + (v1.Z - v2.Z) * (v1.Z - v2.Z));
		}
	}
}
