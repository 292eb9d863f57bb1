using System.Collections.Generic;

namespace BelteRel.Collections
{
	/// <summary>
	/// A stack whose items can also be taken out from anywhere. Pushing an item already in it moves
	/// it to the top; items are compared by reference.
	/// </summary>
	public class PluckableStack<T> where T : class
	{
		private readonly List<T> items = new List<T>();

		public void push(T item) {
			pluck(item);
			items.Add(item);
		}

		/// <summary>
		/// Does nothing for an item that is not in the stack.
		/// </summary>
		public void pluck(T item) {
			int idx = items.FindIndex(x => ReferenceEquals(x, item));
			if (idx >= 0) items.RemoveAt(idx);
		}

		/// <summary>
		/// The top item, or null when the stack is empty.
		/// </summary>
		public T peek() {
			return items.Count == 0 ? null : items[items.Count - 1];
		}
	}
}
