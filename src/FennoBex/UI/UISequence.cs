/*
 * Publishes a sequence of map-backed items to a list view. Assigning sequence stores it and writes
 * an observable UI wrapper of it under "list". When the items come from a plain IEnumerable, they
 * are copied into a MutableSeq that the element owns, and clearSequence and clear empty that copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.observable;
using BelteRel.Collections;

namespace FennoBex.UI
{
	
	public class UISequence<T> : UIElement, IEnumerable<T> where T : MutableMap<string, object>
	{
		private Seq<T> _sequence;

		public UISequence()
		{
		}

		public UISequence(Seq<T> seq)
		{
			setSequence(seq);
		}

		public Seq<T> sequence
		{
			get { return _sequence; }
			set
			{
				_sequence = value;
				this["list"] = Observable.toUISeq(_sequence);
			}
		}

		public void setSequence(Seq<T> seq)
		{
			sequence = seq;
		}

		private MutableSeq<T> newSeq;

		public void setSequence(IEnumerable<T> seq)
		{
			newSeq = new MutableSeq<T>(seq);
			sequence = newSeq;
		}
		
	    IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
 
        public IEnumerator<T> GetEnumerator()
        {
        	return sequence.asEnumerable().GetEnumerator();
        }

		public void forEach(System.Action<T> action)
		{
			if (sequence != null)
			{
				// Count is read once before the loop, so items added during the loop are not
				// visited.
				for (int idx = 0, len = sequence.count; idx < len; idx ++)
				{
					action(sequence[idx]);
				}
			}
		}

		public void forEachIdx(Action<int, T> action)
		{
			if (sequence != null)
			{
				for (int idx = 0, len = sequence.count; idx < len; idx ++)
				{
					action(idx, sequence[idx]);
				}
			}
		}
		
		public void reposition()
		{
			this["reposition"] = true;
		}

		public void clearSequence()
		{
			if (null != newSeq)
				newSeq.clear();
		}

		public override void clear()
		{
			// Only the owned copy is emptied. A Seq passed to setSequence(Seq<T>) is only
			// unreferenced and keeps its items.
			if (null != newSeq)
			{
				newSeq.clear();
				newSeq = null;
			}
			_sequence = null;
			base.clear();
		}
	}
}
