/*
 * Read-only keyed map, enumerable as KeyValuePair and raising per-entry and bulk change events;
 * tryGetValue looks up a key in a single call.
 */
using System.Collections.Generic;

namespace SynoRel.observable
{
    public interface Map<K, V> : IEnumerable<KeyValuePair<K, V>>, BulkChangeEvents<K, V>
    {
		V this[K key] { get; }

		bool containsKey(K key);

		Seq<V> values { get; }
		int count { get; }
		Seq<K> keys { get; }

		bool tryGetValue(K key, out V val);
    }


}
