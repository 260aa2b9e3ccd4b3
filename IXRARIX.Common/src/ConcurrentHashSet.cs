using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Common
{
    /// <summary>
    /// A set that several threads may fill and read at once (the loaders add from parallel
    /// tasks). Enumerating gives a snapshot; the order is not defined.
    /// </summary>
    public class ConcurrentHashSet<T> : ICollection<T>
    {
        private readonly ConcurrentDictionary<T, byte> items = new ConcurrentDictionary<T, byte>();

        /// <summary>
        /// False when the item was already in the set.
        /// </summary>
        public bool Add(T item)
        {
            return items.TryAdd(item, 0);
        }

        void ICollection<T>.Add(T item)
        {
            items.TryAdd(item, 0);
        }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (T item in range)
                items.TryAdd(item, 0);
        }

        public bool Remove(T item)
        {
            return items.TryRemove(item, out _);
        }

        public bool Contains(T item)
        {
            return items.ContainsKey(item);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Clear()
        {
            items.Clear();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.Keys.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return items.Keys.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
