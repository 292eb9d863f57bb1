/*
 * Extension methods that attach change callbacks to a BulkChangeEvents source. Every overload ends
 * in the one taking a handler and a ChangeList callback. That overload registers the handler's
 * three methods on the per-item events and the callback on onChanged, then returns the four
 * registrations as one RegistrationGroup. A batch arrives as a ChangeList, which the callbacks
 * replay through process. A caller-supplied batcher, or a wrapper run before and after, can
 * surround that replay.
 */
using SynoRel.concurrent;

namespace SynoRel.observable
{
	public static class BulkChangeExtension
	{
		public static Registration register<A, B>(this BulkChangeEvents<A, B> source,
			Procedure<A, B> onAdded,
			Procedure<A, B> onRemoved,
			Procedure<A, B, B> onUpdated
		)
		{
			return source.register(new ChangeHandler<A, B>(onAdded, onRemoved, onUpdated));
		}
		
		public static Registration registerUpdateOnly<A,B>(this BulkChangeEvents<A,B> source,
			Procedure<A, B, B> onUpdated
		)
		{
			// One no-op serves both add and remove, so only updates reach the caller, whether they
			// come as single events or are replayed from a change list.
			Procedure<A, B> none = (a, b) => { };
			return source.register(none, none, onUpdated);
		}

		public static Registration registerAddedOnly<A,B>(this BulkChangeEvents<A,B> source,
			Procedure<A, B> onAdded
		)
		{
			return source.register(onAdded, (a, b) => { }, (a, b, c) => { });
		}

		public static Registration registerRemovedOnly<A,B>(this BulkChangeEvents<A,B> source,
			Procedure<A, B> onRemoved
		)
		{
			return source.register((a, b) => { }, onRemoved, (a, b, c) => { });
		}

		public static Registration register<A, B>(this BulkChangeEvents<A, B> source,
			Procedure<A, B> onAdded,
			Procedure<A, B> onRemoved,
			Procedure<A, B, B> onUpdated,
			Procedure<Procedure> beforeAfter,
			Procedure<Procedure> batcher)
		{
			// beforeAfter wraps each single callback and also the whole replay of a change list. A
			// batch is therefore wrapped once, not once per item, and the batcher sits outside
			// that wrapper only on the change-list path.
			return source.register(new ChangeHandler<A, B>((a, b) =>
			{
				beforeAfter(() =>
				{
					onAdded(a, b);
				});
			}, (a, b) =>
			{
				beforeAfter(() =>
				{
					onRemoved(a, b);
				});
			}, (a, b, c) =>
			{
				beforeAfter(() =>
				{
					onUpdated(a, b, c);
				});
			}), (changes) =>
			{
				batcher(() =>
				{
					beforeAfter(() =>
					{
						changes.process(onAdded, onRemoved, onUpdated);
					});
				});
			});
		}

		public static Registration register<A, B>(this BulkChangeEvents<A, B> source,
			IChangeHandler<A, B> handler
		)
		{
			// The batcher here just runs the replay at once, so a change list is processed
			// straight through the handler.
			return source.register((op) => { op(); }, handler);
		}

		public static Registration register<A, B>(
			this BulkChangeEvents<A, B> source,
			Procedure<Procedure> batcher,
			IChangeHandler<A, B> handler
		)
		{
			return source.register(handler, (changes) =>
			{
				batcher(() => { changes.process(handler); });
			});
		}

		public static Registration register<A, B>(
			this BulkChangeEvents<A, B> source,
			Procedure<bool, Procedure> maybeBatcher,
			IChangeHandler<A, B> handler
		)
		{
			// don't use batcher in individual events
			ChangeHandler<A, B> forIndividualEvents = new ChangeHandler<A, B>(
				(a, b) => { maybeBatcher(false, () => { handler.onAdd(a, b); }); },
				(a, b) => { maybeBatcher(false, () => { handler.onRemove(a, b); }); },
				(a, b, c) => { maybeBatcher(false, () => { handler.onUpdate(a, b, c); }); }
			);
			// maybeBatcher gets false for single events and true for a change-list replay, so it
			// can decide per call whether to batch.
			return source.register(forIndividualEvents, (changes) =>
			{
				maybeBatcher(true, () => { changes.process(handler); });
			});
		}

		public static Registration register<A, B>(this BulkChangeEvents<A, B> source,
			IChangeHandler<A, B> handler,
			Procedure<ChangeList<A, B>> onChange
		)
		{
			Registration addReg = source.onAdded.register(handler.onAdd);
			Registration removeReg = source.onRemoved.register(handler.onRemove);
			Registration updateReg = source.onUpdated.register(handler.onUpdate);
			Registration changeReg = source.onChanged.register(onChange);
			// Grouping lets the caller keep one Registration for the handler's three events and
			// the change-list callback together.
			return new RegistrationGroup(new Registration[] { addReg, removeReg, updateReg, changeReg });
		}
	}
}
