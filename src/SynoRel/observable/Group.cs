/*
 * Groups the values of a source sequence by selector key into a map from each key to a filtered
 * view of the source. Groups are made for each key present at construction and, through handlers
 * registered with the source, for each new key an add or update brings; reading a missing key also
 * makes one. A group made from a source notice is a SeededFilteredSeq, seeded from the current
 * source or from the batch in progress, since such a view does not receive the notice that created
 * it. Unless persistantGroups is set, each group's removals are watched and an emptied group is
 * dropped from the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynoRel.observable
{
    public class Group<K, V> : MutableMap<K, Seq<V>>
    {

        /// <summary>
        /// Filtered view that can be built in the middle of a source batch. Items already present
        /// from that batch are seeded directly; the view does not get the batch in progress, since
        /// SmartEvent calls only the registrations live when a fire began.
        /// </summary>
        public class SeededFilteredSeq<T2> : FilteredSeq<T2>
        {

            /// <summary>
            /// The translating handlers for this view, used both for single source notices and to
            /// replay batches in handleOnChanged.
            /// </summary>
            private IChangeHandler<int, T2> handler;

            public SeededFilteredSeq(Seq<T2> origCol,
                SynoRel.concurrent.Function<T2, Boolean> filter,
                ChangeList<int, T2> changes)
            {
                this.filter = filter;
                this.origCol = origCol;
                // Starts with an empty slot for every current source position; seeding below fills
                // the ones that pass.
                this.list = new List<FilteredSeq<T2>.Container<T2>>(from i in origCol.asEnumerable()
                                                                    select Container<T2>.NULL);

                this.realList = new List<T2>();

                this.bulkOp = new BulkOperationSupport<int, T2>();
                this.handler = new ChangeHandler<int, T2>(seededHandleOnAdded(bulkOp.handler),
                    seededHandleOnRemoved(bulkOp.handler),
                    seededHandleOnUpdated(bulkOp.handler));

                // Single source notices go to handler, and batches go to handleOnChanged.
                this.origColRegistration = origCol.register(handler, handleOnChanged);

                if (changes != null)
                {
                    // Removes in the batch are ignored; adds and updates seed the slots they name.
                    changes.process(handleSeedAdd, delegate (int a, T2 b) { }, handleSeedUpdate);
                }
                else
                {
                    // Without a batch, every non-null source value that passes is seeded at its
                    // own position.
                    for (int i = 0; i < origCol.count; i++)
                    {
                        T2 c = origCol[i];
                        if (c != null && filter(c))
                        {
                            doSeedAdd(i, c);
                        }
                    }
                }
            }

            protected SynoRel.concurrent.Procedure<int, T2> seededHandleOnAdded(IChangeHandler<int, T2> handler)
            {
                return (idx, newValue) =>
                {

                    // A view made during a notice does not get that notice (SmartEvent calls only
                    // the registrations live when a fire began), so every notice is new to it.
                    handleOnAdded(handler)(idx, newValue);
                };
            }

            protected SynoRel.concurrent.Procedure<int, T2> seededHandleOnRemoved(IChangeHandler<int, T2> handler)
            {
                return (idx, oldValue) =>
                {
                    handleOnRemoved(handler)(idx, oldValue);
                };
            }

            protected SynoRel.concurrent.Procedure<int, T2, T2> seededHandleOnUpdated(IChangeHandler<int, T2> handler)
            {
                return (idx, newValue, oldValue) =>
                {
                    this.handleOnUpdated(handler)(idx, newValue, oldValue);
                };
            }

            private void handleOnChanged(ChangeList<int, T2> changes)
            {
                // Replays a batch through the same translating handlers inside bulkOp.bulk.
                bulkOp.bulk(() =>
                    changes.process(
                        handler.onAdd,
                        handler.onRemove,
                        handler.onUpdate
                        ));
            }

            private void handleSeedAdd(int idx, T2 newValue)
            {
                bool newPass = filter(newValue);

                if (newPass)
                {
                    doSeedAdd(idx, newValue);
                }
            }

            private void handleSeedUpdate(int idx, T2 newValue, T2 oldValue)
            {
                bool newPass = filter(newValue);
                bool oldPass = filter(oldValue);

                if (oldPass && newPass)
                {
                    // The old value is looked up by equality. If it was never seeded, the new
                    // value is added at slot idx instead of replacing it.
                    int realIdx = this.indexOf(oldValue);
                    if (realIdx != -1)
                    {
                        this.list[idx] = new Container<T2>(newValue);
                        this.realList[realIdx] = newValue;
                    }
                    else
                    {
                        this.doSeedAdd(idx, newValue);
                    }
                }
                else if (newPass)
                {
                    this.doSeedAdd(idx, newValue);
                }
            }

            /// <summary>
            /// Overwrites slot idx rather than inserting, since list already has one slot per
            /// source position. For example, slots [empty, filled, empty] and idx 2 give realIdx 1,
            /// after the one value already seeded.
            /// </summary>
            private void doSeedAdd(int idx, T2 newValue)
            {
                int realIdx = 0;

                this.list[idx] = new Container<T2>(newValue);

                for (int i = 0; i < idx; i++)
                {
                    if (this.list[i].hasValue)
                    {
                        realIdx++;
                    }
                }

                this.realList.Insert(realIdx, newValue);
            }
        }

        private SynoRel.concurrent.Function<V, K> selector;
        private Seq<V> origCol;
        private SynoRel.concurrent.Function<Seq<V>, Seq<V>> innerTransformFn;
        private Boolean persistantGroups;
        /// <summary>
        /// Holds one remove registration per group so it can be released when the group empties; it
        /// is filled only when persistantGroups is false.
        /// </summary>
        private Dictionary<K, SynoRel.concurrent.Registration> removeRegDic = new Dictionary<K, SynoRel.concurrent.Registration>();
        private SynoRel.concurrent.Registration origColReg;
        private SynoRel.concurrent.Registration removeReg;

        public Group(Seq<V> origCol,
            SynoRel.concurrent.Function<V, K> selector,
            SynoRel.concurrent.Function<Seq<V>, Seq<V>> innerTransform = null,
            Boolean persistantGroups = false)
        {
            this.origCol = origCol;
            this.selector = selector;
            this.innerTransformFn = innerTransform;
            this.persistantGroups = persistantGroups;

            // Makes a group for each distinct key in the current source, using plain filterBy
            // views since no notice is in progress.
            foreach (V val in origCol.asEnumerable())
            {
                K key = selector(val);

                if (!this.containsKey(key))
                    this.newGroup(key, false);
            }

            // Removes from the source are ignored here; groups notice their own removals through
            // the registration made in newGroup.
            ChangeHandler<int, V> handler = new ChangeHandler<int, V>(handleOnAdded, delegate (int idx, V value) { }, handleOnUpdated);
            this.origColReg = origCol.register(handler, handleOnChanged);
        }

        private void handleOnChanged(ChangeList<int, V> changes)
        {
            // Passes the whole change list along, so a group created mid-batch is seeded from that
            // batch rather than by a full scan.
            changes.process(delegate (int a, V b) { this.handleOnAdded(a, b, changes); }, delegate (int a, V b) { }, delegate (int a, V b, V c) { this.handleOnUpdated(a, b, c, changes); });
        }

        private void handleOnUpdated(int idx, V newValue, V oldValue)
        {
            this.handleOnUpdated(idx, newValue, oldValue, null);
        }

        private void handleOnUpdated(int idx, V newValue, V oldValue, ChangeList<int, V> changes)
        {
            K oldKey = selector(oldValue);
            K newKey = selector(newValue);
            // An update that keeps its key, or moves to a key that already has a group, needs no
            // work here, because the groups' own views move the value.
            if (!oldKey.Equals(newKey) && !this.containsKey(newKey))
            {
                this.newGroup(newKey, changes);
            }
        }

        private void handleOnAdded(int idx, V value)
        {
            this.handleOnAdded(idx, value, null);
        }

        private void handleOnAdded(int idx, V value, ChangeList<int, V> changes)
        {
            K key = selector(value);
            if (!this.containsKey(key))
            {
                this.newGroup(key, changes);
            }
        }

        public override Seq<V> this[K key]
        {

            get
            {
                // Reading a key with no group creates a plain filtered view for it, so lookup does
                // not fail but does add a key to the map.
                if (!this.containsKey(key))
                    this.newGroup(key, false);

                return base[key];
            }
            set
            {
                base[key] = value;
            }
        }

        private void newGroup(K key, Boolean useSeeded, ChangeList<int, V> bulkChanges = null)
        {

            Seq<V> value;

            // Plain views come from filterBy. Seeded views are used for groups created from a
            // source notice, where a null bulkChanges means a single notice and so a full scan of
            // the source.
            if (!useSeeded)
            {
                value = origCol.filterBy(v => selector(v).Equals(key));
            }
            else
            {
                value = new SeededFilteredSeq<V>(origCol, v => selector(v).Equals(key), bulkChanges);
            }

            // The transform is applied before the remove registration, so that registration and
            // the count checked on removal both belong to the transformed sequence.
            if (innerTransformFn != null)
            {
                value = innerTransformFn(value);
            }

            if (!persistantGroups)
            {
                this.removeRegDic[key] = value.register(delegate (int a, V b) { }, handleOnRemoved, delegate (int a, V b, V c) { });
            }

            // Stores through the overridden indexer's setter, which writes to the base map.
            this[key] = value;
        }

        private void newGroup(K key, ChangeList<int, V> bulkChanges)
        {
            this.newGroup(key, true, bulkChanges);
        }

        private void handleOnRemoved(int idx, V v)
        {
            // The key comes from the removed value, so the selector must give the key it gave when
            // the value was grouped. When the group's count reaches 0, its registration is
            // released and the key removed, and a later value with that key makes a fresh group.
            K key = selector(v);
            Seq<V> value = this[key];

            if(value.count == 0)
            {
                this.removeRegDic[key].unregister();
                removeRegDic.Remove(key);
                this.remove(key);
            }
        }

    }
}
