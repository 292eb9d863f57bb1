/*
 * Counted sequence indexed by int position, with bulk change events keyed by that position.
 */
using SynoRel.concurrent;

namespace SynoRel.observable
{
    public interface Seq<T> : BulkChangeEvents<int, T>, IEnumerableCV<T>
    {
		T this[int idx] { get; }
		int count { get; }
    }


}
