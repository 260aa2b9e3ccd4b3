/*
 * Helpers for ordering and linking path stops: NearestNeighbors yields stops in greedy
 * nearest-next order using MinBy, and Connect sets each stop's Next to the following one,
 * optionally closing a loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.PathFinding
{
    internal static class Extensions
    {
        internal static void Connect(this IEnumerable<Stop> stops, bool loop)
        {
            Stop laststop = null;
            Stop firststop = null;
            foreach (Stop stop in stops)
            {
                if (firststop == null) { firststop = stop; }
                if (laststop != null) { laststop.Next = stop; }
                laststop = stop;
            }
            if (loop)
            {
                // With loop set and no stops, laststop is still null and this throws.
                laststop.Next = firststop;
            }
        }

        internal static T MinBy<T, TComparable>(this IEnumerable<T> xs, Func<T, TComparable> func)
            where TComparable : IComparable<TComparable>
        {
            // An empty sequence gives default(T), null for Stop, which ends the NearestNeighbors
            // loop; on ties the later element wins because of <=.
            return xs.DefaultIfEmpty().Aggregate((maxSoFar, elem) =>
            {
                if (func(elem).CompareTo(func(maxSoFar)) <= 0) return elem;
                else return maxSoFar;
            });
        }

        internal static IEnumerable<Stop> NearestNeighbors(this IEnumerable<Stop> stops)
        {
            var stopsLeft = stops.ToList();
            // Starts at the first stop, then each next stop is the remaining one closest to the
            // current by Stop.Distance; empty input makes First throw, and the list copy leaves
            // the caller's sequence unchanged.
            for (var stop = stopsLeft.First(); stop != null; stop = stopsLeft.MinBy(s => Stop.Distance(stop, s)))
            {
                stopsLeft.Remove(stop);
                yield return stop;
            }
        }
    }
}
