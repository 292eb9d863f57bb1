/*
 * Routes item changes either straight to per-item events or, inside bulk, into a ChangeList. That
 * list is fired once through onChanged when the outermost bulk call ends. Producers push changes
 * through the handler property. beginCount tracks nesting, so inner bulk calls only collect.
 */
using System.Collections.Generic;
using SynoRel.concurrent;

namespace SynoRel.observable
{
	public class BulkOperationSupport<A, B> : BulkChangeEvents<A, B>
	{
		private SmartEvent<A, B> _added;
		private SmartEvent<A, B> _removed;
		private SmartEvent<A, B, B> _updated;
		private SmartEvent<ChangeList<A, B>> _onChanged;
		private ChangeList<A, B> changes = new ChangeList<A, B>();
		private int beginCount;

		public BulkOperationSupport()
		{
			// The exposed handler is bound to the private fire methods, which choose between
			// immediate events and collecting into the change list.
			handler = new ChangeHandler<A, B>(fireOnAdd, fireOnRemove, fireOnUpdate); 
			_added = new SmartEvent<A, B>();
			_removed = new SmartEvent<A, B>();
			_updated = new SmartEvent<A, B, B>();
			_onChanged = new SmartEvent<ChangeList<A, B>>();
		}

		#region implement BulkChangeEvents<A,B>

		public Event<A, B> onAdded
		{
			get { return _added; }
		}

		public Event<A, B> onRemoved
		{
			get { return _removed; }
		}

		public Event<A, B, B> onUpdated
		{
			get { return _updated; }
		}

		public Event<ChangeList<A, B>> onChanged
		{
			get { return _onChanged; }
		}

		public IChangeHandler<A, B> handler { get; private set; }

		#endregion

		private bool bulkMode
		{
			get { return beginCount > 0; }
		}

		public void clear()
		{
			changes.clear();
			_added.clear();
			_removed.clear();
			_updated.clear();
			_onChanged.clear();
		}
		
		public void bulk(Procedure op)
		{
			beginBulkHandle();
			op();
			finishBulkHandle();
		}

		private void beginBulkHandle()
		{
			if (!bulkMode)
			{
				// Only the outermost begin clears, so nested bulk calls add to the same list
				// instead of discarding outer changes.
				changes.clear();
			}
			beginCount++;
		}

		private void finishBulkHandle()
		{
			// The guard keeps beginCount from going negative if finish runs without a matching
			// begin.
			if (beginCount > 0)
			{
				beginCount--;
				if (!bulkMode)
				{
					// Fired before clearing so listeners see the full list. For bulk(() =>
					// bulk(op)) the count goes 1, 2, back to 1 with no fire, then 0, where it
					// fires once.
					_onChanged.fire(changes);
					changes.clear();
				}
			}
		}

		private void fireOnAdd(A idx, B newValue)
		{
			if (bulkMode)
			{
				changes.submit(Operation.Add, idx, newValue);
			}
			else
			{
				_added.fire(idx, newValue);
			}
		}

		private void fireOnRemove(A idx, B oldValue)
		{
			if (bulkMode)
			{
				changes.submit(Operation.Remove, idx, oldValue);
			}
			else
			{
				_removed.fire(idx, oldValue);
			}
		}

		private void fireOnUpdate(A idx, B newValue, B oldValue)
		{
			if (bulkMode)
			{
				changes.submit(Operation.Update, idx, newValue, oldValue);
			}
			else
			{
				_updated.fire(idx, newValue, oldValue);
			}
		}
	}
}
