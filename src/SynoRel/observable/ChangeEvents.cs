/*
 * Three events for entries added, removed or updated; an update carries the key and two values.
 */
using SynoRel.concurrent;

namespace SynoRel.observable
{
    public interface ChangeEvents<A, B>
	{
		Event<A, B> onAdded { get; }
		Event<A, B> onRemoved { get; }
		Event<A, B, B> onUpdated { get; }

	}

}
