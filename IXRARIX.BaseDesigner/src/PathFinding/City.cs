/*
 * Wraps a product insert as a tour point, copying its basepoint X and Y and using the insert ID as
 * its name.
 */
using IXRARIX.BaseDesigner.Drawing;


namespace IXRARIX.BaseDesigner.PathFinding
{
	class City
	{
		public City(ProductInsert insert)
		{
			X = insert.Basepoint.X;
			Y = insert.Basepoint.Y;
			CityName = insert.ID;
			Insert = insert;
		}

		public ProductInsert Insert { get; private set; }
		public double X { get; private set; }
		public double Y { get; private set; }
		public int CityName { get; private set; }
	}
}
