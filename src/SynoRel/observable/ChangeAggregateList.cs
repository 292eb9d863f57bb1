/*
 * A list that applies each edit at once and reports it to the handler. Inside aggregate, edits go
 * instead to a ListChangeAggregator built over the backing list. When the outermost aggregate call
 * ends, the aggregator commits the combined change to the handler. While aggregating, count and
 * IndexOf consult the aggregator, and the indexer and enumeration throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SynoRel.concurrent;

namespace SynoRel.observable
{
	public class ChangeAggregateList<V> : IEnumerable<V>
	{
		private List<V> list;
		private ListChangeAggregator<V> aggregator;
		private IChangeHandler<int, V> handler;
		private int aggregateCount;

		public ChangeAggregateList(IEnumerable<V> init, IChangeHandler<int, V> handler)
		{
			this.handler = handler;
			aggregateCount = 0;
			list = new List<V>(init);
			// The aggregator is built over the same List instance that the direct edits use.
			aggregator = new ListChangeAggregator<V>(list);
		}

		public int count
		{
			// During aggregation the count comes from the aggregator rather than from the backing
			// list.
			get { return aggregateMode ? aggregator.count : list.Count; }
		}

		private bool aggregateMode
		{
			get { return aggregateCount > 0; }
		}

		public V this[int idx]
		{
			get
			{
				if (aggregateMode)
				{
					throw new NotImplementedException("not yet implemented");
				}
				return list[idx];
			}
		}

		public void aggregate(Procedure op)
		{
			beginAggregate();
			op();
			finishAggregate();
		}

		#region with aggregation

		private void beginAggregate()
		{
			// Each call raises the count, so a nested aggregate commits only when the outermost
			// call ends.
			aggregateCount++;
		}

		private void finishAggregate()
		{
			// The guard keeps the count non-negative; commit happens only when the count reaches
			// zero, once per outermost aggregate.
			if (aggregateCount > 0)
			{
				aggregateCount--;
				if (!aggregateMode)
				{
					aggregator.commit(handler);
				}
			}
		}

		public int IndexOf(V value)
		{
			if (aggregateMode)
			{
				return aggregator.indexOf(value);
			}
			return list.IndexOf(value);
		}

		public void insert(int idx, V value)
		{
			if (!aggregateMode)
			{
				list.Insert(idx, value);
				// The handler is told after the list changes, using the same index the insert
				// used.
				handler.onAdd(idx, value);
			}
			else
			{
				aggregator.insert(idx, value);
			}
		}

		public void prepend(V value)
		{
			if (!aggregateMode)
			{
				list.Insert(0, value);
				handler.onAdd(0, value);
			}
			else
			{
				aggregator.prepend(value);
			}
		}

		public void append(V value)
		{
			if (!aggregateMode)
			{
				list.Add(value);
				// The reported index is the new last position: appending to a list of 3 reports
				// index 3.
				handler.onAdd(list.Count - 1, value);
			}
			else
			{
				aggregator.append(value);
			}
		}

		public void removeAt(int idx)
		{
			if (!aggregateMode)
			{
				remove(idx);
			}
			else
			{
				aggregator.removeAt(idx);
			}
		}

		public void removeFirst()
		{
			if (!aggregateMode)
			{
				remove(0);
			}
			else
			{
				aggregator.removeFirst();
			}
		}

		public void removeLast()
		{
			if (!aggregateMode)
			{
				// On an empty list idx is -1, and remove's list[-1] throws
				// ArgumentOutOfRangeException before any notification.
				int idx = list.Count - 1;
				remove(idx);
			}
			else
			{
				aggregator.removeLast();
			}
		}

		private void remove(int idx)
		{
			// The value is read before removal so onRemove receives the item that was taken out.
			V value = list[idx];
			list.RemoveAt(idx);
			handler.onRemove(idx, value);
		}

		public void update(int idx, V newValue)
		{
			if (!aggregateMode)
			{
				// The old value is captured before being overwritten so the handler gets both
				// values.
				V oldValue = list[idx];
				list[idx] = newValue;
				handler.onUpdate(idx, newValue, oldValue);
			}
			else
			{
				aggregator.update(idx, newValue);
			}
		}

		#endregion

		public void clear()
		{
			// Delegates only to the aggregator; the backing list is not touched here.
			aggregator.clear();
		}

		public IEnumerator<V> GetEnumerator()
		{
			if (aggregateMode)
			{
				throw new NotImplementedException("not yet implemented");
			}
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
