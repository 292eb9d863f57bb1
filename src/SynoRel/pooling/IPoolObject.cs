/*
 * Contract for pooled objects whose single member is a clear operation.
 */
namespace SynoRel.pooling
{
	public interface IPoolObject
	{
		void clear();
	}
}
