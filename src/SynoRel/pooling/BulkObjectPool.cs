using System;
using System.Collections.Generic;

namespace SynoRel.pooling
{
	/// <summary>
	/// Unbounded pool. onPush runs on every object stored (new preloaded ones too), onPop on an
	/// idle object as it is taken, onDispose on every idle object at dispose and on anything pushed
	/// after it.
	/// </summary>
	public class BulkObjectPool<T> : IObjectPool<T>
	{
		readonly Stack<T> idle = new Stack<T>();
		readonly Func<T> create;
		readonly Action<T> onPush;
		readonly Action<T> onPop;
		readonly Action<T> onDispose;
		bool disposed;

		public BulkObjectPool(Func<T> create, Action<T> onPush, Action<T> onPop, Action<T> onDispose)
		{
			this.create = create;
			this.onPush = onPush;
			this.onPop = onPop;
			this.onDispose = onDispose;
		}

		public T pop()
		{
			if (idle.Count == 0)
				return create();
			var obj = idle.Pop();
			onPop(obj);
			return obj;
		}

		public void push(T obj)
		{
			if (disposed) {
				onDispose(obj);
				return;
			}
			onPush(obj);
			idle.Push(obj);
		}

		public void preload(int size)
		{
			while (idle.Count < size)
				push(create());
		}

		/// <summary>
		/// Brackets the replay of one batch of changes. Pushes and pops inside it take effect at
		/// once, so a batch needs nothing more.
		/// </summary>
		public void beginBulkOp()
		{
		}

		public void finishBulkOp()
		{
		}

		public void dispose()
		{
			disposed = true;
			while (idle.Count > 0)
				onDispose(idle.Pop());
		}
	}
}
