/*
 * Pool object that also carries a settable inPool flag.
 */
namespace SynoRel.pooling
{
	public interface IMonitoredPoolObject : IPoolObject
	{
		bool inPool
		{
			get;
			set;
		}
	}
}
