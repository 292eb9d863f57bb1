/*
 * Keeps a live filtered view of a source sequence. list mirrors the source slot by slot, marking a
 * position filled when its value passes the filter, while realList holds only the passing values
 * in source order. The filtered index of a source position is the count of filled slots before it.
 * The constructor builds both lists from the current source, then registers translating handlers
 * with the source. Every add, remove or update there then updates both lists and is re-emitted
 * with filtered indices through bulkOp's events; a change whose values fail the filter on both
 * sides emits nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynoRel.observable
{
    public class FilteredSeq<V> : Seq<V>
    {

        /// <summary>
        /// One slot per source position. hasValue is false for a value that failed the filter, so a
        /// failing value is never stored, and NULL builds a fresh empty container on each read.
        /// </summary>
        protected class Container<T1>
        {

            public readonly bool hasValue;
            public readonly T1 value;

            public Container(T1 value)
            {
                this.value = value;
                this.hasValue = true;
            }

            private Container() { }

            public static Container<T1> NULL => new Container<T1>();
        }

        protected BulkOperationSupport<int, V> bulkOp;
        protected Seq<V> origCol;
        protected SynoRel.concurrent.Function<V, Boolean> filter;
        protected List<Container<V>> list;
        protected List<V> realList;
        protected Object origColRegistration;

        /// <summary>
        /// Leaves every field unset for subclasses that build the lists and the registration
        /// themselves.
        /// </summary>
        protected FilteredSeq() { }

        public FilteredSeq(Seq<V> origCol, SynoRel.concurrent.Function<V, Boolean> filter)
        {
            this.filter = filter;
            this.origCol = origCol;
            this.list = new List<Container<V>>();
            this.realList = new List<V>();

            foreach (V val in origCol.asEnumerable())
            {
                if (filter(val))
                {
                    this.list.Add(new Container<V>(val));
                    this.realList.Add(val);
                }
                else
                {
                    this.list.Add(Container<V>.NULL);
                }
            }

            this.bulkOp = new BulkOperationSupport<int, V>();

            // Registration comes after both lists are built, so the first notice finds them
            // aligned with the source. Each handler forwards to bulkOp.handler, whose events are
            // the ones exposed below.
            this.origColRegistration = origCol.register(bulkOp.bulk,
                new ChangeHandler<int, V>(handleOnAdded(bulkOp.handler),
                    handleOnRemoved(bulkOp.handler),
                    handleOnUpdated(bulkOp.handler)));
        }

        public SynoRel.concurrent.Event<int, V> onAdded => bulkOp.onAdded;
        public SynoRel.concurrent.Event<int, V> onRemoved => bulkOp.onRemoved;
        public SynoRel.concurrent.Event<int, V, V> onUpdated => bulkOp.onUpdated;
        public SynoRel.concurrent.Event<ChangeList<int, V>> onChanged => bulkOp.onChanged;

        protected SynoRel.concurrent.Procedure<int, V> handleOnAdded(IChangeHandler<int, V> handler)
        {
            return (idx, newValue) =>
            {
                // idx equal to list.Count is an append, so the filtered index is realList.Count
                // without a scan. An idx beyond the end is rejected.
                bool newPass = filter(newValue);
                int realIdx = 0;

                if (idx > list.Count)
                    throw new ArgumentOutOfRangeException();

                if (idx == list.Count)
                {
                    if (newPass)
                    {
                        realIdx = realList.Count;
                        list.Add(new Container<V>(newValue));
                        realList.Add(newValue);
                    }
                    else
                    {
                        list.Add(Container<V>.NULL);
                    }
                }
                else
                {
                    if (newPass)
                    {
                        list.Insert(idx, new Container<V>(newValue));

                        // Counts filled slots before idx after the insert to find the filtered
                        // position. For example, slots [pass, fail, pass] and a passing add at 2
                        // give realIdx 1, between the two passing values.
                        for (int i = 0; i < idx; i++)
                        {
                            if (list[i].hasValue)
                                realIdx++;
                        }

                        realList.Insert(realIdx, newValue);
                    }
                    else
                    {
                        list.Insert(idx, Container<V>.NULL);
                    }
                }

                // Only passing adds are re-emitted; a failing add just keeps the slot list aligned
                // with the source.
                if (newPass)
                {
                    handler.onAdd(realIdx, newValue);
                }
            };
        }

        protected SynoRel.concurrent.Procedure<int, V> handleOnRemoved(IChangeHandler<int, V> handler)
        {
            return (idx, oldValue) =>
            {
                // Whether the removed slot was filled is decided by filtering the old value again.
                // This relies on the filter giving the same answer it gave when the value was
                // stored.
                bool oldPass = filter(oldValue);
                int realIdx = -1;

                if (oldPass)
                {
                    // The filtered position is the number of filled slots before idx, so with
                    // duplicate passing values the entry at this source position is removed.
                    realIdx = list.Take(idx).Count(c => c.hasValue);
                    realList.RemoveAt(realIdx);
                }

                // The slot is dropped whether or not it passed, keeping list the same length as
                // the source.
                list.RemoveAt(idx);
                if (oldPass)
                    handler.onRemove(realIdx, oldValue);
            };
        }

        protected SynoRel.concurrent.Procedure<int, V, V> handleOnUpdated(IChangeHandler<int, V> handler)
        {
            return (idx, newValue, oldValue) =>
            {
                // There are four cases, by whether the old and new values pass. Stay in means an
                // update at the same filtered index, leave means a remove, enter means an insert
                // at the count of filled slots before idx, and stay out only clears the slot.
                bool oldPass = filter(oldValue);
                bool newPass = filter(newValue);

                if (oldPass && newPass)
                {
                    int realIdx = list.Take(idx).Count(c => c.hasValue);

                    list[idx] = new Container<V>(newValue);

                    if (realIdx != -1)
                    {
                        realList[realIdx] = newValue;

                        //Fired an update event only if the new value and the old one pass the
                        //filter.
                        handler.onUpdate(realIdx, newValue, oldValue);

                    }
                    else
                    {

                        LogUtil.logError("FilteredSeq: Unexpected Update Case");
                        throw new InvalidOperationException();
                    }
                }
                else if (oldPass && !newPass)
                {
                    // Slot idx is not among the slots counted, so counting before or after
                    // emptying it gives the filtered index of the value leaving.
                    int realIdx = list.Take(idx).Count(c => c.hasValue);
                    list[idx] = Container<V>.NULL;

                    realList.RemoveAt(realIdx);
                    handler.onRemove(realIdx, oldValue);
                }
                else if (!oldPass && newPass)
                {
                    // The loop counts only positions below idx, so filling slot idx first does not
                    // change the result.
                    list[idx] = new Container<V>(newValue);

                    int realIdx = 0;
                    for (int i = 0; i < idx; i++)
                    {
                        if (list[i].hasValue)
                        {
                            realIdx++;
                        }
                    }

                    realList.Insert(realIdx, newValue);

                    handler.onAdd(realIdx, newValue);
                }
                else
                {

                    list[idx] = Container<V>.NULL;

                    // Looks for a value equal to the failing old value in realList by default
                    // equality and throws ArgumentException if one is found.
                    int realIdx = indexOf(oldValue);

                    if (realIdx != -1)
                    {
                        throw new ArgumentException();
                    }
                }
            };
        }

        /// <summary>
        /// Uses the default equality of V; the handlers above locate values by slot position.
        /// </summary>
        public int indexOf(V value) => this.realList.IndexOf(value);
        /// <summary>
        /// Indexing, count and iteration all read realList, so callers see only passing values at
        /// filtered indices.
        /// </summary>
        public V this[int idx] => realList[idx];
        public int count => realList.Count;
        public IEnumeratorCV<V> itor => new EnumeratorCV<V>(realList);
    }
}
