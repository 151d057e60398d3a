/*
 * Keeps items in one list sorted by Priority, highest first, with equal priorities in arrival
 * order; Enqueue places each item by a linear search, so Dequeue, ToArray and enumeration read
 * that stored order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evolution.Common
{
	/// <summary>
	/// Items ordered by Priority, highest first; items of equal priority keep the order they came
	/// in.
	/// </summary>
	public class PriorityQueue<T> : IEnumerable<T> where T : IPriorityItem
	{
		private readonly List<T> _Items = new List<T>();

		public PriorityQueue()
		{
		}

		public PriorityQueue(IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				Enqueue(item);
			}
		}

		public int Count { get { return _Items.Count; } }

		public void Enqueue(T item)
		{
			// Inserting before the first lower priority keeps ties in arrival order: with 5,3,3 a
			// new 3 goes last, a new 4 goes to index 1.
			int index = _Items.FindIndex(i => i.Priority < item.Priority);
			_Items.Insert(index < 0 ? _Items.Count : index, item);
		}

		public T Dequeue()
		{
			// On an empty queue this throws ArgumentOutOfRangeException.
			T item = _Items[0];
			_Items.RemoveAt(0);
			return item;
		}

		public T[] ToArray()
		{
			return _Items.ToArray();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
