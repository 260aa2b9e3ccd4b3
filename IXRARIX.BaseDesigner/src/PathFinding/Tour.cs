using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.PathFinding
{
    /// <summary>
    /// A closed round trip through the stops, in the order of their Next links from the first.
    /// Mutations are the 2-opt moves: one stretch of the trip visited in reverse.
    /// </summary>
    class Tour
    {
        readonly List<Stop> order;

        public Tour(IEnumerable<Stop> stops)
        {
            var list = stops.ToList();
            order = list.Count > 0 && list[0].Next != null ? list[0].CanGetTo().ToList() : list;
        }

        Tour(List<Stop> order, bool _) { this.order = order; }

        /// <summary>
        /// Length of the closed trip.
        /// </summary>
        public double Cost()
        {
            double cost = 0;
            for (int i = 0; i < order.Count; i++)
                cost += Stop.Distance(order[i], order[(i + 1) % order.Count]);
            return cost;
        }

        /// <summary>
        /// Every trip made by reversing the stops from i to j (the first stop stays first).
        /// </summary>
        public IEnumerable<Tour> GenerateMutations()
        {
            for (int i = 1; i < order.Count - 1; i++)
            {
                for (int j = i + 1; j < order.Count; j++)
                {
                    var mutated = new List<Stop>(order);
                    mutated.Reverse(i, j - i + 1);
                    yield return new Tour(mutated, true);
                }
            }
        }

        public List<ProductInsert> GetProductInserts() => order.Select(s => s.City.Insert).ToList();
    }
}
