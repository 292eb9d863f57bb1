/*
 * Pool contract made of push, pop and a preload that takes an int size.
 */
namespace SynoRel.pooling
{
	public interface IObjectPool<T>
	{
		void push(T obj);
		T pop();
		void preload(int size);
	}
}
