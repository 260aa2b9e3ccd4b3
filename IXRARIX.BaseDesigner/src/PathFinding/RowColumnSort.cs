using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.PathFinding
{
	public class RowColumnSort
	{
		/// <summary>
		/// Row tolerance: the summed gaps between sorted distinct truncated Y values, divided by the
		/// number of rows. For example, rows 0, 10, 20, 30, 40 give 40 / 5 = 8, and rows 0, 10 give
		/// 10 / 2 = 5. A single row gives 0.
		/// </summary>
		private static double GetStep(List<ProductInsert> products)
		{
			Dictionary<double, int> rows = new Dictionary<double, int>();
			foreach(ProductInsert product in products)
			{
				int y = (int) product.Basepoint.Y;
				if(rows.ContainsKey(y))
				{
					rows[y] += 1;
				}
				else
				{
					rows[y] = 1;
				}
			}

			List<double> twooV = rows.Keys.ToList();
			twooV.Sort();

			double tot = 0;

			for(int i = 0; i < twooV.Count - 1; i++)
			{
				tot += Math.Abs(twooV[i] - twooV[i + 1]);
			}
			tot = tot / (double) twooV.Count;

			return tot;
		}

		/// <summary>
		/// Repeatedly takes the topmost row and appends it. With alternate set, every other row
		/// runs right to left. The first row's start is removed from the caller's list.
		/// </summary>
		public static List<ProductInsert> SortProductsRows(List<ProductInsert> products, bool alternate = false)
		{
			// find spacing
			double step = GetStep(products);


			List<ProductInsert> stops = new List<ProductInsert>();

			int alternation = 0;
			while(products.Count > 0)
			{
				List<ProductInsert> row = GetRow(products, step, alternation % 2 == 0);
				if(row.Count == 0)
				{
					stops.AddRange(products);
					products.Clear();
				}
				products = products.Except(row).ToList();
				stops.AddRange(row);

				if(alternate)
				{
					alternation++;
				}
			}

			return stops;
		}

		/// <summary>
		/// Starts from the top corner insert and adds every insert whose Y lies within step of it,
		/// so with a step of 0 the inserts at its exact Y. The row is then ordered by X, ascending
		/// or descending.
		/// </summary>
		private static List<ProductInsert> GetRow(List<ProductInsert> products, double step, bool topLeft = true)
		{
			ProductInsert first = RowColumnSort.TopLeft(products, topLeft);

			double y = first.Basepoint.Y;
			List<ProductInsert> row = new List<ProductInsert>();
			row.Add(first);

			products.Remove(first);

			foreach(ProductInsert product in products)
			{
				if(product.Basepoint.Y >= y - step)
				{
					if(product.Basepoint.Y <= y + step)
					{
						row.Add(product);
					}
				}
			}

			if(topLeft)
			{
				return row.OrderBy(x => x.Basepoint.X).ToList();
			}
			else
			{
				return row.OrderByDescending(x => x.Basepoint.X).ToList();
			}
		}

		/// <summary>
		/// Picks the highest Y, then among inserts within 1 unit of that Y the smallest X (or the
		/// largest when left is false). Returns null for an empty list.
		/// </summary>
		private static ProductInsert TopLeft(IList<ProductInsert> products, bool left = true)
		{
			ProductInsert first = null;
			foreach(ProductInsert product in products)
			{
				if(first == null)
				{
					first = product;
				}

				if(product.Basepoint.Y > first.Basepoint.Y)
				{
					first = product;
				}

			}

			foreach(ProductInsert product in products)
			{
				if(left)
				{
					if(Math.Abs(product.Basepoint.Y - first.Basepoint.Y) < 1)
					{
						if(product.Basepoint.X < first.Basepoint.X)
						{
							first = product;
						}
					}
				}
				else
				{
					if(Math.Abs(product.Basepoint.Y - first.Basepoint.Y) < 1)
					{
						if(product.Basepoint.X > first.Basepoint.X)
						{
							first = product;
						}
					}
				}
			}
			return first;
		}
	}
}
