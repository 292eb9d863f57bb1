/*
 * Keeps values in a dictionary under the key that keyFn derives from each value, and raises add,
 * remove and update events through bulkOp. Each mutating method edits dict first and then calls
 * bulkOp.handler, so listeners see the set already changed. The range helpers in KeyedSetExtension
 * wrap their loops in bulk. The values and keys sequences are built on first access and kept in
 * step by registering handlers on this set's own events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SynoRel.concurrent;

namespace SynoRel.observable {
  public class KeyedSet<K, V> : Map<K, V>, BulkChangeEvents<K, V> {
    private Func<V, K> keyFn;
    private Dictionary<K, V> dict;
    private BulkOperationSupport<K, V> bulkOp;

    private object registrations;
    private Seq<V> _values;
    private Registration keySeqReg;
    private BulkOperationSupport<K, V> keySeqBulkOp;
    private Seq<K> _keys;

    public KeyedSet(Func<V, K> keyFn) : this(new Dictionary<K, V>(), keyFn) { }

    /// <summary>
    /// ToDictionary throws if two values yield the same key.
    /// </summary>
    public KeyedSet(IEnumerable<V> value, Func<V, K> keyFn) : this(value.ToDictionary(keyFn), keyFn) { }

    private KeyedSet(Dictionary<K, V> dict, Func<V, K> keyFn) {
      this.dict = dict;
      this.keyFn = keyFn;
      this.bulkOp = new BulkOperationSupport<K, V>();
    }


    #region ChangeEvents<K, V> Members

    public Event<K, V> onAdded { get { return bulkOp.onAdded; } }
    public Event<K, V> onRemoved { get { return bulkOp.onRemoved; } }
    public Event<K, V, V> onUpdated { get { return bulkOp.onUpdated; } }
    public Event<ChangeList<K, V>> onChanged { get { return bulkOp.onChanged; } }

    #endregion

    /// <summary>
    /// Observers in the bulk body will have events fired after completing the body
    /// instead of after each command.
    /// </summary>
    /// <param name="op">bulk body</param>
    public void bulk(Procedure op) { bulkOp.bulk(op); }

    /// <summary>
    /// Dictionary.Add throws on a key already present, before any event fires; upsert is the path
    /// for values that may already exist.
    /// </summary>
    public void add(V value) {
      var key = keyFn(value);
      dict.Add(key, value);
      bulkOp.handler.onAdd(key, value);
    }

    public void remove(K key) {
      // Indexing first means a missing key throws KeyNotFoundException, and nothing is removed or
      // raised.
      var value = dict[key];
      dict.Remove(key);
      bulkOp.handler.onRemove(key, value);
    }

    public void remove(V value) {
      var key = keyFn(value);
      remove(key);
    }

    /// <summary>
    /// The dictionary is swapped out before the events fire, so listeners already see an empty set.
    /// All removes go into one bulk, and an empty set raises nothing.
    /// </summary>
    public void removeAll() {
      var temp = dict;
      dict = new Dictionary<K, V>();
      if(temp.Count > 0) {
        bulkOp.bulk(() => {
          foreach(var kv in temp) {
            bulkOp.handler.onRemove(kv.Key, kv.Value);
          }
        });
      }
    }

    public void update(V value) {
      var key = keyFn(value);
      var oldValue = dict[key];
      dict[key] = value;
      // Passes the new value before the old one, the order the values sequence's update handler
      // relies on to find the old value.
      bulkOp.handler.onUpdate(key, value, oldValue);
    }

    public K keyOf(V value) { return keyFn(value); }
    public bool containsKey(K key) { return dict.ContainsKey(key); }

    public void upsert(V value) {
      var key = keyFn(value);
      if(dict.ContainsKey(key)) {
        update(value);
      } else {
        add(value);
      }
    }

    public bool tryGetValue(K key, out V value) {
      return dict.TryGetValue(key, out value);
    }

    #region Observable<V> Members

    public V this[K key] {
      get { return dict[key]; }
      // The setter ignores the key it is given: the value goes through upsert and is stored under
      // keyFn(value).
      set { upsert(value); }
    }

    public int count {
      get { return dict.Count; }
    }

    public IEnumerator<KeyValuePair<K, V>> GetEnumerator() { return dict.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }


    public Seq<V> values {
      get {
        // Built once and cached; later changes reach it through the handlers registered on this
        // set, and an update replaces the entry at the index where the old value sat.
        if(_values == null) {
          var seq = new MutableSeq<V>();
          foreach(var v in dict.Values) {
            seq.add(v);
          }
          var handlers = new ChangeHandler<K, V>(
            (key, newValue) => seq.add(newValue),
            (key, oldValue) => seq.remove(oldValue),
            (key, newValue, oldValue) => {
              var idx = seq.indexOf(oldValue);
              seq[idx] = newValue;
            });
          registrations = this.register(seq.bulk, handlers);
          this._values = seq;
        }
        return _values;
      }
    }

    public Seq<K> keys {
      get {
        if(_keys == null) {
          var seq = new MutableSeq<K>();
          foreach(var k in dict.Keys) {
            seq.add(k);
          }
          // Updates are ignored because an update keeps the same key; the registration gets
          // keySeqBulkOp.bulk rather than the sequence's own bulk.
          keySeqBulkOp = new BulkOperationSupport<K, V>();
          var handlers = new ChangeHandler<K, V>(
            (key, newValue) => seq.add(key),
            (key, oldValue) => seq.remove(key),
            (key, newValue, oldValue) => { });
          keySeqReg = this.register(keySeqBulkOp.bulk, handlers);
          this._keys = seq;
        }
        return _keys;
      }
    }
    #endregion

  }

  public static class KeyedSetExtension {
    /// <summary>
    /// Edits a clone so the stored instance is left as it was and the update event carries separate
    /// old and new values; the copy is stored under keyFn(copy), not necessarily under key.
    /// </summary>
    public static void update<K, V>(this KeyedSet<K, V> ks, K key, Action<V> action) where V : ICloneable {
      var copy = (V)ks[key].Clone();
      action(copy);
      ks[key] = copy;
    }

    public static void update<K, V>(this KeyedSet<K, V> ks, K key, Func<V, V> transform) where V : ICloneable {
      var copy = (V)ks[key].Clone();
      var newValue = transform(copy);
      ks[key] = newValue;
    }

    /// <summary>
    /// Inside bulk, observers receive the events after the loop has finished rather than once per
    /// value.
    /// </summary>
    public static void addRange<K, V>(this KeyedSet<K, V> ks, IEnumerable<V> values) {
      ks.bulk(() => {
        foreach(var v in values) {
          ks.add(v);
        }
      });
    }

    public static void upsertRange<K, V>(this KeyedSet<K, V> ks, IEnumerable<V> values) {
      ks.bulk(() => {
        foreach(var v in values) {
          ks.upsert(v);
        }
      });
    }

    public static void removeRange<K, V>(this KeyedSet<K, V> ks, IEnumerable<K> keys) {
      ks.bulk(() => {
        foreach(var k in keys) {
          ks.remove(k);
        }
      });
    }

  }
}
