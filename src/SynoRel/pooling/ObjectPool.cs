using System;
using System.Collections.Generic;

namespace SynoRel.pooling
{
	/// <summary>
	/// Keeps up to size idle objects. onPop runs on an idle object as it is taken (StringBuilderPool
	/// empties builders so), onPush as one is stored, onDispose on one the pool does not keep.
	/// </summary>
	public class ObjectPool<T> : IObjectPool<T>
	{
		readonly Stack<T> idle = new Stack<T>();
		readonly Func<T> create;
		readonly Action<T> onPop;
		readonly Action<T> onPush;
		readonly Action<T> onDispose;
		readonly int size;

		public ObjectPool(Func<T> create, Action<T> onPop, Action<T> onPush, Action<T> onDispose, int size)
		{
			this.create = create;
			this.onPop = onPop;
			this.onPush = onPush;
			this.onDispose = onDispose;
			this.size = size;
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
			if (idle.Count < size) {
				onPush(obj);
				idle.Push(obj);
			} else {
				onDispose(obj);
			}
		}

		public void preload(int count)
		{
			while (idle.Count < count && idle.Count < size)
				push(create());
		}
	}
}
