/*
 * Presents a Map<K, V> under translated keys. Reads go to the source after turning a K2 key back
 * into K with inverseKeyMap, while enumeration and the keys sequence turn each source key into K2
 * with keyMap. Changes to the source come in through the handler registered in the constructor and
 * are raised again through bulkOp with mapped keys. Values and count pass straight through from
 * the source.
 */
using System.Collections;
using System.Collections.Generic;
using SynoRel.concurrent;

namespace SynoRel.observable {
  public class KeyMappedMap<K, K2, V> : Map<K2, V> {

    private BulkOperationSupport<K2, V> bulkOp;

    private Function<K, K2> keyMap;
    private Function<K2, K> inverseKeyMap;
    private Map<K, V> origCol;
    private object origColRegistration;

    /// <param name="fn">mapping from orig keys K to calculated keys K2</param>
    public KeyMappedMap(Map<K, V> origCol, Function<K, K2> fn, Function<K2, K> inverseFn) {
      this.origCol = origCol;
      this.keyMap = fn;
      this.inverseKeyMap = inverseFn;
      this.bulkOp = new BulkOperationSupport<K2, V>();
      // The source is given bulkOp.bulk along with the handler, and each forwarded event passes
      // its source key through keyMap before reaching bulkOp.handler.
      this.origColRegistration = origCol.register(bulkOp.bulk, new ChangeHandler<K, V>(
        (key, value) => bulkOp.handler.onAdd(keyMap(key), value),
        (key, value) => bulkOp.handler.onRemove(keyMap(key), value),
        (key, oldValue, newValue) => bulkOp.handler.onUpdate(keyMap(key), oldValue, newValue)));
    }

    #region ChangeEvents<K, V> Members

    public Event<K2, V> onAdded { get { return bulkOp.onAdded; } }
    public Event<K2, V> onRemoved { get { return bulkOp.onRemoved; } }
    public Event<K2, V, V> onUpdated { get { return bulkOp.onUpdated; } }
    public Event<ChangeList<K2, V>> onChanged { get { return bulkOp.onChanged; } }

    #endregion

    /// <summary>
    /// Lookups convert the key back with inverseKeyMap, so they agree with what enumeration yields
    /// only if inverseKeyMap undoes keyMap; e.g. keyMap k =&gt; k * 2 needs the inverse k2 =&gt; k2
    /// / 2.
    /// </summary>
    public bool containsKey(K2 key) { return origCol.containsKey(inverseKeyMap(key)); }

    public V this[K2 key] { get { return origCol[inverseKeyMap(key)]; } }
    public bool tryGetValue(K2 key, out V val) { return origCol.tryGetValue(inverseKeyMap(key), out val); }

    public IEnumerator<KeyValuePair<K2, V>> GetEnumerator() {
      var itor = origCol.GetEnumerator();
      while(itor.MoveNext()) {
        var pair = itor.Current;
        yield return new KeyValuePair<K2, V>(keyMap(pair.Key), pair.Value);
      }
      yield break;
    }

    public Seq<V> values { get { return origCol.values; } }

    public Seq<K2> keys { get { return origCol.keys.map(keyMap); } }

    public int count { get { return origCol.count; } }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

  }
}
