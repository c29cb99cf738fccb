using System.Collections.Generic;

namespace NorleRio
{
    /// <summary>
    /// A plain typed list; MessLog builds its message buffer on it.
    /// </summary>
    public class TList<T>
    {
        private List<T> items = new List<T>();

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
