/*
 * Presents two or six Seqs end to end as one Seq<I>. Each source registers with bulkOp.bulk as its
 * batcher, so a source's change list is replayed inside one bulk call and comes out of this seq as
 * one onChanged list. Single changes come out through onAdded, onRemoved and onUpdated. Each
 * source index is shifted by the total count of the sources before it, read when the event fires.
 * Indexing and iteration delegate to the source whose range holds the index.
 */
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.observable;

namespace SynoRel.observable
{
	public class ConcatedSeq<I, A, B> : Seq<I>
		where A : I
		where B : I
	{
		/// <summary>
		/// bulkOp owns the merged events; its handler is the sink every source's handler writes to.
		/// </summary>
		private BulkOperationSupport<int, I> bulkOp;

		private Seq<A> sa;
		private Seq<B> sb;

		object saRegistration;
		object sbRegistration;

		public ConcatedSeq(Seq<A> sa, Seq<B> sb)
		{
			this.sa = sa;
			this.sb = sb;
			bulkOp = new BulkOperationSupport<int, I>();
			IChangeHandler<int, I> handler = bulkOp.handler;
			// sa is first, so its indices pass through unshifted.
			saRegistration = sa.register(bulkOp.bulk,
				new ChangeHandler<int, A>((idx, newValue) => { handler.onAdd(idx, newValue); },
					(idx, oldValue) => { handler.onRemove(idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(idx, newValue, oldValue); }));
			// sb indices are shifted by sa's count at event time: with sa holding 3 items, an add
			// at sb index 1 is reported at 4.
			sbRegistration = sb.register(bulkOp.bulk,
				new ChangeHandler<int, B>((idx, newValue) => { handler.onAdd(sa.count + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(sa.count + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(sa.count + idx, newValue, oldValue); }));
		}

		#region implement BulkChangeEvents<int,I>

		public Event<int, I> onAdded
		{
			get { return bulkOp.onAdded; }
		}

		public Event<int, I> onRemoved
		{
			get { return bulkOp.onRemoved; }
		}

		public Event<int, I, I> onUpdated
		{
			get { return bulkOp.onUpdated; }
		}

		public Event<ChangeList<int, I>> onChanged
		{
			get { return bulkOp.onChanged; }
		}

		#endregion

		public I this[int idx]
		{
			// For idx below sa.count the item comes from sa, otherwise from sb with the offset
			// removed: with sa holding 3, idx 4 reads sb[1].
			get { return idx < sa.count ? sa[idx] : (I)sb[idx - sa.count]; }
		}

		public int count
		{
			get { return sa.count + sb.count; }
		}

		public IEnumeratorCV<I> itor
		{
			// Iteration chains the two sources' own iterators in order.
			get { return new ConcatedEnumeratorCV<I, A, B>(sa.itor, sb.itor); }
		}
	}

	public class ConcatedSeq<I, A, B, C, D, E, F> : Seq<I>
		where A : I
		where B : I
		where C : I
		where D : I
		where E : I
		where F : I
	{
		private BulkOperationSupport<int, I> bulkOp;

		private Seq<A> sa;
		private Seq<B> sb;
		private Seq<C> sc;
		private Seq<D> sd;
		private Seq<E> se;
		private Seq<F> sf;

		/// <summary>
		/// One slot for each of the six source registrations.
		/// </summary>
		private List<Registration> regList = new List<Registration>(6);

		public ConcatedSeq(Seq<A> sa, Seq<B> sb, Seq<C> sc, Seq<D> sd, Seq<E> se, Seq<F> sf)
		{
			this.sa = sa;
			this.sb = sb;
			this.sc = sc;
			this.sd = sd;
			this.se = se;
			this.sf = sf;
			bulkOp = new BulkOperationSupport<int, I>();
			IChangeHandler<int, I> handler = bulkOp.handler;
			regList.Add(sa.register(bulkOp.bulk,
				new ChangeHandler<int, A>((idx, newValue) => { handler.onAdd(idx, newValue); },
					(idx, oldValue) => { handler.onRemove(idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(idx, newValue, oldValue); })));
			// Each xCount property is the cumulative count through source x, so it is the start
			// offset of the next source. sb uses saCount, sc uses sbCount, and so on.
			regList.Add(sb.register(bulkOp.bulk,
				new ChangeHandler<int, B>((idx, newValue) => { handler.onAdd(saCount + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(saCount + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(saCount + idx, newValue, oldValue); })));
			regList.Add(sc.register(bulkOp.bulk,
				new ChangeHandler<int, C>((idx, newValue) => { handler.onAdd(sbCount + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(sbCount + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(sbCount + idx, newValue, oldValue); })));
			regList.Add(sd.register(bulkOp.bulk,
				new ChangeHandler<int, D>((idx, newValue) => { handler.onAdd(scCount + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(scCount + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(scCount + idx, newValue, oldValue); })));
			regList.Add(se.register(bulkOp.bulk,
				new ChangeHandler<int, E>((idx, newValue) => { handler.onAdd(sdCount + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(sdCount + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(sdCount + idx, newValue, oldValue); })));
			regList.Add(sf.register(bulkOp.bulk,
				new ChangeHandler<int, F>((idx, newValue) => { handler.onAdd(seCount + idx, newValue); },
					(idx, oldValue) => { handler.onRemove(seCount + idx, oldValue); },
					(idx, newValue, oldValue) => { handler.onUpdate(seCount + idx, newValue, oldValue); })));
		}

		#region implement observers

		public Event<int, I> onAdded
		{
			get { return bulkOp.onAdded; }
		}

		public Event<int, I> onRemoved
		{
			get { return bulkOp.onRemoved; }
		}

		public Event<int, I, I> onUpdated
		{
			get { return bulkOp.onUpdated; }
		}

		public Event<ChangeList<int, I>> onChanged
		{
			get { return bulkOp.onChanged; }
		}

		#endregion

		/// <summary>
		/// Each cumulative property recomputes the chain from sa, so sfCount sums all six counts on
		/// every call.
		/// </summary>
		private int saCount
		{
			get { return sa.count; }
		}

		private int sbCount
		{
			get { return saCount + sb.count; }
		}

		private int scCount
		{
			get { return sbCount + sc.count; }
		}

		private int sdCount
		{
			get { return scCount + sd.count; }
		}

		private int seCount
		{
			get { return sdCount + se.count; }
		}

		private int sfCount
		{
			get { return seCount + sf.count; }
		}

		public I this[int idx]
		{
			get
			{
				// Ranges are half-open, so an empty source is skipped. With counts 2, 0, 3, idx 2
				// misses sa and sb and reads sc[0].
				if (idx < saCount) {return sa[idx];}
				
				if (idx >= saCount && idx < sbCount) { return (I)sb[idx - saCount]; }
				if (idx >= sbCount && idx < scCount) { return (I)sc[idx - sbCount]; }
				if (idx >= scCount && idx < sdCount) { return (I)sd[idx - scCount]; }
				if (idx >= sdCount && idx < seCount) { return (I)se[idx - sdCount]; }

				// Any idx at or past seCount goes to sf. An idx beyond the total reaches sf with
				// an offset past its count.
				return (I)sf[idx - seCount];
			}
		}

		public int count
		{
			// The total is the cumulative count through the last source.
			get { return sfCount; }
		}

		public IEnumeratorCV<I> itor
		{
			get
			{
				return
					new ConcatedEnumeratorCV<I, A, B, C, D, E, F>(sa.itor, sb.itor, sc.itor, sd.itor, se.itor, sf.itor);
			}
		}
	}
}
