using System.Collections.Generic;
using System.Linq;

namespace LANVATIA.Cloud.CloudJson
{
    public static class Extensions
    {
        /// <summary>
        /// Splits the sequence by position into groups of maxItems; e.g. 7 items with maxItems 3
        /// give groups of 3, 3 and 1. maxItems of zero throws on division.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> items, int maxItems)
        {
            return items.Select((item, inx) => new { item, inx })
                .GroupBy(x => x.inx / maxItems)
                .Select(g => g.Select(x => x.item));
        }

        /// <summary>
        /// True when both arrays hold the same bytes, or both are null.
        /// </summary>
        public static bool ByteArrayCompare(this byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            return a.SequenceEqual(b);
        }
    }
}
