/*
 * Keeps a live list of the items of origCol inside [range.a, range.b) and republishes changes to
 * it through bulkOp's events. Source edits go through beforeAfter. It snapshots the window as
 * idxA/idxB, lets onAdd, onRemove and onUpdate shift those bounds or record edits in the
 * aggregator, then trims or refills the window with adjustRange, commits the edits and fires
 * onMaxChanged. Assigning range instead rebuilds the whole list as remove-all then add-all.
 */
using SynoRel.concurrent;
using SynoRel.datastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynoRel.observable {
    public class RangeImpl<V> : Range<V> {

        private SmartEvent _rangeChanged;
        private SmartEvent _maxChanged;
        private Seq<V> origCol;
        private Pair<int, int> _range;
        private List<V> list;
        private BulkOperationSupport<int, V> bulkOp = new BulkOperationSupport<int, V>();
        private bool strictSizing;
        private object origColRegistration;
        private int idxA, idxB;
        private ListChangeAggregator<V> changeList;

        public RangeImpl(Seq<V> origCol, Pair<int, int> initRange, bool strictSizing) {
            this.strictSizing = strictSizing;
            this.origCol = origCol;
            this.list = new List<V>();
            this.changeList = new ListChangeAggregator<V>(list);
            this._rangeChanged = new SmartEvent();
            this._maxChanged = new SmartEvent();
            origColRegistration = origCol.register(onAdd, onRemove, onUpdate, beforeAfter, bulkOp.bulk);
            setRange(initRange);
        }

        public Event<int, V> onAdded { get { return bulkOp.onAdded; } }
        public Event<int, V> onRemoved { get { return bulkOp.onRemoved; } }
        public Event<int, V, V> onUpdated { get { return bulkOp.onUpdated; } }
        public Event onRangeChanged { get { return _rangeChanged; } }
        public Event onMaxChanged { get { return _maxChanged; } }
        public Event<ChangeList<int, V>> onChanged { get { return bulkOp.onChanged; } }

        private void beforeAfter(Procedure handleChanges) {
            idxA = range.a;
            // idxB comes from the list size rather than range.b, because near the end of the
            // source the window can be shorter than the range.
            idxB = idxA + list.Count;
            handleChanges();
            adjustRange();
            // strictSizing only chooses which aggregator commit delivers the recorded edits to the
            // handler.
            if (strictSizing) {
                changeList.fireRemoveFirstCommit(bulkOp.handler);
            } else {
                changeList.commit(bulkOp.handler);
            }
            _maxChanged.fire();
        }

        private void onAdd(int idx, V item) {
            // With window 10..20, an insert at 5 shifts it to 11..21. An insert at 15 lands at
            // window position 5 and grows idxB to 21, and adjustRange later drops the overflow.
            if (idx < idxA) {
                ++idxA;
                ++idxB;
            } else if (idx < idxB) {
                changeList.insert(idx - idxA, item);
                ++idxB;
            }
        }

        private void onRemove(int idx, V item) {
            if (idx < idxA) {
                --idxA;
                --idxB;
            } else if (idx < idxB) {
                changeList.removeAt(idx - idxA);
                --idxB;
            }
        }

        private void onUpdate(int idx, V newItem, V oldItem) {
            if (idx >= idxA && idx < idxB) {
                changeList.update(idx - idxA, newItem);
            }
        }

        /// <summary>
        /// Shrinks from the front and back first, then grows toward the range. If the window
        /// empties, both bounds jump to the boundary. With range (10, 20) and idxB at 21, a single
        /// removeLast restores it. Growing at the end stops at the source count.
        /// </summary>
        private void adjustRange() {
            while (idxA < range.a) {
                if (idxA == idxB) {
                    idxA = idxB = range.a;
                    break;
                }
                changeList.removeFirst();
                ++idxA;
            }

            while (idxB > range.b) {
                if (idxA == idxB) {
                    idxA = idxB = range.b;
                    break;
                }
                changeList.removeLast();
                --idxB;
            }

            while (idxA > range.a) {
                --idxA;
                changeList.prepend(origCol[idxA]);
            }

            while (idxB < origCol.count && idxB < range.b) {
                changeList.append(origCol[idxB]);
                ++idxB;
            }
        }

        private void setRange(Pair<int, int> r) {
            // _range is set before the bulk block, so range.a and range.b inside it are the new
            // values.
            _range = r;
            bulkOp.bulk(() => {
                int count = list.Count;
                for (int i = 0; i < count; ++i) {
                    // Index 0 is used for every removal, because each one shifts the rest down.
                    bulkOp.handler.onRemove(0, list[i]);
                }
                // Skip and Take clamp to the source end. The list is a new object, which is why
                // the aggregator is reset to it afterwards.
                this.list = origCol.asEnumerable().Skip(range.a).Take(range.b - range.a).ToList();
                count = list.Count;
                for (int i = 0; i < count; ++i) {
                    bulkOp.handler.onAdd(i, list[i]);
                }
                changeList.reset(list);
            });
            // onRangeChanged fires after the bulk block has closed, even if the range did not
            // change.
            _rangeChanged.fire();
        }

        public int indexOf(V value) {
            return this.list.IndexOf(value);
        }

        public V this[int idx] {
            get { return list[idx]; }
        }

        public int count {
            get { return list.Count; }
        }

        public Pair<int, int> range {
            get { return _range; }
            set { this.setRange(value); }
        }

        public int max {
            // This is the source count, not the end of the range.
            get { return origCol.count; }
        }

        public IEnumeratorCV<V> itor {
            get { return new EnumeratorCV<V>(list); }
        }
    }
}
