// A first-in, first-out queue kept in a list with a fixed starting capacity.
using System.Collections.Generic;

namespace BelowTheStone.Util
{
    public class ListQueue<T>
    {
        private readonly List<T> items;

        public int Count => items.Count;

        public ListQueue(int capacity)
        {
            items = new List<T>(capacity);
        }

        public void Enqueue(T item)
        {
            items.Add(item);
        }

        public T Dequeue()
        {
            T item = items[0];
            items.RemoveAt(0);
            return item;
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
