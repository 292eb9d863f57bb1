/*
 * Seq with a settable Pair of ints as its range, a max, and a change event for each.
 */
using SynoRel.concurrent;
using SynoRel.datastructure;

namespace SynoRel.observable
{
	public interface Range<V>: Seq<V>
	{
		Event onRangeChanged { get; }
		Event onMaxChanged { get; }
		Pair<int, int> range { get; set; }
		int max { get; }
	}

}
