using System.Collections;
using System.Collections.Generic;
using SynoRel.concurrent;

namespace SynoRel.observable {
  /// <summary>
  /// A live view of another map with every value passed through mapFn. The mapped values are
  /// kept, so removals and updates report the earlier mapped value without calling mapFn again.
  /// </summary>
  public class ValueMappedMap<K, V, V2> : Map<K, V2> {
    private Map<K, V> origCol;
    private Function<V, V2> mapFn;
    private Dictionary<K, V2> mapped = new Dictionary<K, V2>();
    private BulkOperationSupport<K, V2> bulkOp = new BulkOperationSupport<K, V2>();
    private object origColRegistration;

    public ValueMappedMap(Map<K, V> origCol, Function<V, V2> mapFn) {
      this.origCol = origCol;
      this.mapFn = mapFn;
      foreach(var kv in origCol) {
        mapped[kv.Key] = mapFn(kv.Value);
      }
      this.origColRegistration = origCol.register(bulkOp.bulk, new ChangeHandler<K, V>(
        (key, value) => {
          var v2 = mapFn(value);
          mapped[key] = v2;
          bulkOp.handler.onAdd(key, v2);
        },
        (key, value) => {
          var v2 = mapped[key];
          mapped.Remove(key);
          bulkOp.handler.onRemove(key, v2);
        },
        (key, newValue, oldValue) => {
          var old = mapped[key];
          var v2 = mapFn(newValue);
          mapped[key] = v2;
          bulkOp.handler.onUpdate(key, v2, old);
        }));
    }

    public Event<K, V2> onAdded { get { return bulkOp.onAdded; } }
    public Event<K, V2> onRemoved { get { return bulkOp.onRemoved; } }
    public Event<K, V2, V2> onUpdated { get { return bulkOp.onUpdated; } }
    public Event<ChangeList<K, V2>> onChanged { get { return bulkOp.onChanged; } }

    public V2 this[K key] { get { return mapped[key]; } }
    public bool containsKey(K key) { return mapped.ContainsKey(key); }
    public bool tryGetValue(K key, out V2 val) { return mapped.TryGetValue(key, out val); }
    public int count { get { return mapped.Count; } }
    public Seq<K> keys { get { return origCol.keys; } }

    /// <summary>
    /// Builds a new mapped sequence over the source values on every access.
    /// </summary>
    public Seq<V2> values { get { return origCol.values.map(mapFn); } }

    public IEnumerator<KeyValuePair<K, V2>> GetEnumerator() {
      foreach(var kv in origCol) {
        yield return new KeyValuePair<K, V2>(kv.Key, mapped[kv.Key]);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
