/*
 * An immutable key and value pair; the private setters leave only the constructor to set them.
 */
namespace SynoRel.concurrent
{
	public class KeyValuePairImpl<K, V> : KeyValuePairCV<K, V>
	{
		public KeyValuePairImpl (K key, V value)
		{
			Key = key;
			Value = value;
		}

		public K Key { get; private set; }

		public V Value { get; private set; }
	}
}
