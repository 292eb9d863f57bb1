/*
 * Extends the per-entry change events with one event that delivers a whole ChangeList.
 */
using SynoRel.concurrent;

namespace SynoRel.observable
{
	public interface BulkChangeEvents<A, B> : ChangeEvents<A, B>
	{
		Event<ChangeList<A, B>> onChanged { get; }
	}

}
