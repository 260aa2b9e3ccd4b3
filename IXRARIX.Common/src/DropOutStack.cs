using System.Collections.Generic;

namespace IXRARIX.Common
{
    /// <summary>
    /// A stack that holds at most capacity items: pushing onto a full stack drops the oldest.
    /// </summary>
    public class DropOutStack<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private readonly int capacity;

        public DropOutStack(int capacity)
        {
            this.capacity = capacity;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Push(T item)
        {
            items.AddLast(item);
            if (items.Count > capacity)
                items.RemoveFirst();
        }

        public T Pop()
        {
            if (items.Count == 0)
                throw new System.InvalidOperationException("The stack is empty.");
            T item = items.Last.Value;
            items.RemoveLast();
            return item;
        }
    }
}
