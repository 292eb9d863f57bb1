/*
 * Presents a source sequence as a read-only map keyed by indexFn of each value. dict is built from
 * the current source and then kept in step by handlers registered with the source. These handlers
 * turn index-based changes into key-based ones and re-emit them through bulkOp's events. values,
 * keys and count read the source itself, while lookups and enumeration use dict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SynoRel.observable
{
    public class IndexedSeqImpl<K, V> : Map<K, V>
    {

        private BulkOperationSupport<K, V> bulkOp;
        private Seq<V> origCol;
        private SynoRel.concurrent.Function<V, K> indexFn;
        private Dictionary<K, V> dict;
        private Object origColRegistration;

        public IndexedSeqImpl(Seq<V> origCol, SynoRel.concurrent.Function<V, K> indexFn)
        {
            this.indexFn = indexFn;
            this.origCol = origCol;

            // ToDictionary throws if two current values give the same key, whereas later adds with
            // an existing key replace the entry through assignment.
            this.dict = origCol.asEnumerable().ToDictionary(i => indexFn(i));
            this.bulkOp = new BulkOperationSupport<K, V>();

            ChangeHandler<int, V> handler = new ChangeHandler<int, V>(handleAdded, handleRemoved, handleUpdated);
            this.origColRegistration = origCol.register(bulkOp.bulk, handler);
        }

        public SynoRel.concurrent.Event<K, V> onAdded => bulkOp.onAdded;
        public SynoRel.concurrent.Event<K, V> onRemoved => bulkOp.onRemoved;
        public SynoRel.concurrent.Event<K, V, V> onUpdated => bulkOp.onUpdated;
        public SynoRel.concurrent.Event<ChangeList<K, V>> onChanged => bulkOp.onChanged;

        private void handleAdded(int idx, V newValue)
        {
            K key = this.indexFn(newValue);
            this.dict[key] = newValue;
            this.bulkOp.handler.onAdd(key, newValue);
        }

        private void handleRemoved(int idx, V oldValue)
        {
            K key = this.indexFn(oldValue);
            this.dict.Remove(key);

            this.bulkOp.handler.onRemove(key, oldValue);
        }

        private void handleUpdated(int idx, V newValue, V oldValue)
        {
            K oldKey = this.indexFn(oldValue);
            K newKey = indexFn(newValue);

            // A kept key is an in-place update. A changed key is emitted as a remove of the old
            // key followed by an add of the new one, so listeners never see an update that changes
            // keys.
            if (oldKey.Equals(newKey))
            {
                this.dict[oldKey] = newValue;
                this.bulkOp.handler.onUpdate(newKey, newValue, oldValue);
            }
            else
            {
                this.dict.Remove(oldKey);
                this.bulkOp.handler.onRemove(oldKey, oldValue);
                this.dict[newKey] = newValue;
                this.bulkOp.handler.onAdd(newKey, newValue);
            }
        }

        public Seq<V> values => origCol;

        /// <summary>
        /// keys is derived from the source through map, not from dict.
        /// </summary>
        public Seq<K> keys => origCol.map(indexFn);


        public int count => origCol.count;

        public bool containsKey(K key) => this.dict.ContainsKey(key);

        public bool tryGetValue(K key, out V val) => this.dict.TryGetValue(key, out val);

        public virtual IEnumerator<KeyValuePair<K, V>> GetEnumerator() => this.dict.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
        public V this[K key] => this.dict[key];
    }
}
