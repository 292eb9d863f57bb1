/*
 * A Seq that can also be indexed by a contravariant key type and checked with containsKey.
 */
namespace SynoRel.observable
{
    public interface IndexedSeq<in K, V> : Seq<V>
    {
        V this[K key] { get; }
        bool containsKey(K key);
    }


}
