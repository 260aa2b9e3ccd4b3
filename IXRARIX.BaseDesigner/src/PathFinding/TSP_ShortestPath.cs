/*
 * Orders product inserts into a short visiting route. Each insert becomes a Stop, the stops are
 * ordered and linked through Next into a ring, and a Tour built from them is improved greedily by
 * mutations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;


namespace IXRARIX.BaseDesigner.PathFinding
{
	public static class ShortestPath
	{
		public static List<ProductInsert> FindPath(List<ProductInsert> inserts)
		{
			if(inserts.Count > 2)
			{
				List<Stop> t = new List<Stop>();

				foreach(ProductInsert c in inserts)
				{
					t.Add(new Stop(new City(c)));
				}

				t = t.NearestNeighbors().ToList();

				t.Connect(true);

				Tour tour1 = new Tour(t);
				// Hill-climbs: each pass keeps the cheapest mutated tour only if it is strictly
				// cheaper, so the loop ends at the first pass that brings no gain.
				while(true)
				{
					var newTour = tour1.GenerateMutations().MinBy(delegate (Tour t1)
					{
						return t1.Cost();
					});
					if(!(newTour.Cost() < tour1.Cost()))
					{
						break;
					}
					tour1 = newTour;
				}

				return tour1.GetProductInserts();
			}
			else
			{
				// Two or fewer inserts are returned as the same list, unchanged.
				return inserts;
			}
		}
	}

	class Stop
	{
		internal Stop(City city)
		{
			City = city;
		}

		public Stop Next { get; set; }

		public City City { get; set; }

		public Stop Clone()
		{
			return new Stop(City);
		}

		public static double Distance(Stop first, Stop other)
		{
			return Math.Sqrt(Math.Pow(first.City.X - other.City.X, 2) + Math.Pow(first.City.Y - other.City.Y, 2));
		}

		public IEnumerable<Stop> CanGetTo()
		{
			Stop c = this;
			do
			{
				// Walks the Next links until it returns to this stop, so the links must form a
				// closed ring.
				yield return c;
				c = c.Next;
			} while(c != this);
		}

		public override bool Equals(object obj)
		{
			// Stops are equal when they share the same City object, so a clone matches its source.
			return (object) this.City == (object) ((Stop) obj).City;
		}

		public override int GetHashCode()
		{
			return this.City.GetHashCode();
		}

		public override string ToString()
		{
			return this.City.CityName.ToString();
		}
	}
}
