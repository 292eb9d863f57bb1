/*
 * Keeps cleared lists in one static stack per element type, shared across threads under a lock.
 * Claim reuses any stored list and grows its capacity to at least the requested size, and Recycle
 * clears a list before storing it.
 */
using System.Collections.Generic;

namespace SynoRel.pooling
{
	/// <summary>
	/// Shared pool of empty lists; give them back with Recycle.
	/// </summary>
	public static class ListPool<T>
	{
		static readonly Stack<List<T>> idle = new Stack<List<T>>();

		public static List<T> Claim(int capacity)
		{
			List<T> list = null;
			lock (idle) {
				if (idle.Count > 0)
					list = idle.Pop();
			}
			if (list == null)
				return new List<T>(capacity);
			if (list.Capacity < capacity)
				list.Capacity = capacity;
			return list;
		}

		internal static void Release(List<T> list)
		{
			list.Clear();
			lock (idle) {
				idle.Push(list);
			}
		}
	}

	public static class ListPoolExtension
	{
		public static void Recycle<T>(this List<T> list)
		{
			ListPool<T>.Release(list);
		}
	}
}
