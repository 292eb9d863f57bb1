/*
 * Two IChangeHandler implementations. ChangeHandler forwards each callback to the delegate given
 * at construction. BulkableChangeHandler does the same outside a bulk op. Between beginBulkOp and
 * finishBulkOp it feeds index changes to a ListChangeAggregator seeded with the current list.
 * finishBulkOp then commits the result to an inner ChangeHandler built from the same delegates. A
 * second begin, or a finish without a begin, throws InvalidOperationException.
 */
using SynoRel.concurrent;
using System;
using System.Collections.Generic;
using U = UnityEngine;

namespace SynoRel.observable
{
	public class ChangeHandler<A, B> : IChangeHandler<A, B>
	{
		private Procedure<A, B> handleOnAdded;
		private Procedure<A, B> handleOnRemoved; 
		private Procedure<A, B, B> handleOnUpdated;

		public ChangeHandler(Procedure<A, B> handleOnAdded, Procedure<A, B> handleOnRemoved,
			Procedure<A, B, B> handleOnUpdated)
		{
			this.handleOnAdded = handleOnAdded;
			this.handleOnRemoved = handleOnRemoved;
			this.handleOnUpdated = handleOnUpdated;
		}

		#region implement IChangeHandler<A,B>

		public void onAdd(A idx, B newValue)
		{
			handleOnAdded(idx, newValue);
		}

		public void onRemove(A idx, B oldValue)
		{
			handleOnRemoved(idx, oldValue);
		}

		public void onUpdate(A idx, B newValue, B oldValue)
		{
			handleOnUpdated(idx, newValue, oldValue);
		}

		#endregion
	}

	public class BulkableChangeHandler<B> : IChangeHandler<int, B>
	{
		// to be accessed in non-bulk mode
		private Procedure<int, B> handleOnAdded;
		private Procedure<int, B> handleOnRemoved;
		private Procedure<int, B, B> handleOnUpdated;
		/// <summary>
		/// Wraps the same three delegates, so a commit reaches the same callbacks as the non-bulk
		/// calls.
		/// </summary>
		private ChangeHandler<int, B> handler;

		// bulk mode
		private bool bulk;
		private ListChangeAggregator<B> aggregator = new ListChangeAggregator<B>(new List<B>());

		public BulkableChangeHandler(Procedure<int, B> handleOnAdded, Procedure<int, B> handleOnRemoved,
			Procedure<int, B, B> handleOnUpdated)
		{
			this.handleOnAdded = handleOnAdded;
			this.handleOnRemoved = handleOnRemoved;
			this.handleOnUpdated = handleOnUpdated;
			this.handler = new ChangeHandler<int, B>(handleOnAdded, handleOnRemoved, handleOnUpdated);
		}

		public void beginBulkOp(List<B> current)
		{
			if (bulk) { throw new InvalidOperationException(); }

			// The aggregator is seeded with the caller's current list before bulk mode starts, so
			// later indices refer to that state.
			aggregator.reset(current);
			
			bulk = true;
		}

		public void finishBulkOp()
		{
			if (!bulk) { throw new InvalidOperationException(); }
			// bulk is cleared before the commit, so a commit that throws still leaves the handler
			// able to begin again.
			bulk = false;

			aggregator.commit(handler);
		}

		#region implement IChangeHandler<int,B>

		public void onAdd(int idx, B newValue)
		{
			if (bulk)
			{
				aggregator.insert(idx, newValue);
			}
			else
			{
				handleOnAdded(idx, newValue);
			}
		}

		public void onRemove(int idx, B oldValue)
		{
			if (bulk)
			{
				// In bulk mode only the index goes to the aggregator; oldValue is not passed on.
				aggregator.removeAt(idx);
			}
			else
			{
				handleOnRemoved(idx, oldValue);
			}
		}

		public void onUpdate(int idx, B newValue, B oldValue)
		{
			if (bulk)
			{
				// As with removal, the aggregator gets the index and new value, and oldValue is
				// dropped.
				aggregator.update(idx, newValue);
			}
			else
			{
				handleOnUpdated(idx, newValue, oldValue);
			}
		}

		#endregion
	}
}
