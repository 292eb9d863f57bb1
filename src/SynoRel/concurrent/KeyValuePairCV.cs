/*
 * Read-only key/value pair that is covariant in both types, which the KeyValuePair struct cannot
 * be.
 */
namespace SynoRel.concurrent
{
	public interface KeyValuePairCV<out K, out V>
	{
		K Key { get; }
		V Value { get; }

	}
	
}
