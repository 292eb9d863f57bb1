using System;

namespace SynoRel.pooling
{
	/// <summary>
	/// Keeps up to size idle objects. onPop runs on an idle object as it is taken (StringBuilderPool
	/// empties builders so), onPush as one is stored, onDispose on one the pool does not keep.
	/// </summary>
	public class ObjectPool<T> : KeepAlivePool<T>
	{
		public ObjectPool(Func<T> create, Action<T> onPop, Action<T> onPush, Action<T> onDispose, int size)
			: base(create, onPop, onPush, onDispose, size)
		{
		}
	}
}
