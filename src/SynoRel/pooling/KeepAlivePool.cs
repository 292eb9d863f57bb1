using System;
using System.Collections.Generic;

namespace SynoRel.pooling
{
	/// <summary>
	/// Keeps up to keepAliveSize idle objects; reset runs before an object is handed out again,
	/// keep when one is stored, dispose when one is dropped. Objects come back from finalizers,
	/// so every call locks.
	/// </summary>
	public class KeepAlivePool<T>
	{
		readonly Stack<T> idle = new Stack<T>();
		readonly Func<T> create;
		readonly Action<T> reset;
		readonly Action<T> keep;
		readonly Action<T> dispose;
		readonly int keepAliveSize;

		public KeepAlivePool(Func<T> create, Action<T> reset, Action<T> keep, Action<T> dispose, int keepAliveSize)
		{
			this.create = create;
			this.reset = reset;
			this.keep = keep;
			this.dispose = dispose;
			this.keepAliveSize = keepAliveSize;
		}

		public T pop()
		{
			T obj;
			lock (idle) {
				if (idle.Count == 0)
					return create();
				obj = idle.Pop();
			}
			reset(obj);
			return obj;
		}

		public void push(T obj)
		{
			lock (idle) {
				if (idle.Count < keepAliveSize) {
					keep(obj);
					idle.Push(obj);
					return;
				}
			}
			dispose(obj);
		}
	}
}
