/*
 * Keeps a sorted copy of a source sequence up to date. keys stays parallel to the source, one key
 * per source index, while sorted holds the values in sorted order. rank links the two by counting
 * how many other keys come first. The constructor sorts once, and the handlers registered on the
 * source then turn each source index into a sorted index before re-raising the change through
 * bulkOp, so each change costs a scan over all keys.
 */
using System;
using System.Collections.Generic;
using SynoRel.concurrent;

namespace SynoRel.observable {
  /// <summary>
  /// Live sorted view of a sequence; equal keys keep their source order. Events carry sorted
  /// indices, and an update that moves an item comes out as a remove and an add.
  /// </summary>
  public class SortedSeq<SK, V> : Seq<V> where SK : IComparable<SK> {
    private Function<V, SK> sortKey;
    private Comparison<SK> compare;
    private List<SK> keys = new List<SK>();
    private List<V> sorted = new List<V>();
    private BulkOperationSupport<int, V> bulkOp = new BulkOperationSupport<int, V>();
    private object origColRegistration;

    public SortedSeq(Seq<V> origCol, Function<V, SK> sortKey, bool ascending)
      : this(origCol, sortKey, ascending ? Comparer<SK>.Default : new Descending(Comparer<SK>.Default)) { }

    public SortedSeq(Seq<V> origCol, Function<V, SK> sortKey, IComparer<SK> comparer) {
      this.sortKey = sortKey;
      this.compare = comparer.Compare;
      var values = new List<V>();
      foreach(var v in origCol.asEnumerable()) {
        keys.Add(sortKey(v));
        values.Add(v);
      }
      var order = new List<int>();
      for(int i = 0; i < keys.Count; i++) order.Add(i);
      // Ties fall back to source index, so the order is total and List.Sort, which is not stable,
      // still keeps equal keys in source order.
      order.Sort((x, y) => before(x, y) ? -1 : before(y, x) ? 1 : 0);
      foreach(var i in order) sorted.Add(values[i]);
      origColRegistration = origCol.register(bulkOp.bulk, new ChangeHandler<int, V>(handleAdded, handleRemoved, handleUpdated));
    }

    public Event<int, V> onAdded { get { return bulkOp.onAdded; } }
    public Event<int, V> onRemoved { get { return bulkOp.onRemoved; } }
    public Event<int, V, V> onUpdated { get { return bulkOp.onUpdated; } }
    public Event<ChangeList<int, V>> onChanged { get { return bulkOp.onChanged; } }

    public V this[int idx] { get { return sorted[idx]; } }
    public int count { get { return sorted.Count; } }
    public IEnumeratorCV<V> itor { get { return new EnumeratorCV<V>(sorted); } }

    // Source item j sorts before source item i by key, ties by source position.
    private bool before(int j, int i) {
      int c = compare(keys[j], keys[i]);
      return c < 0 || (c == 0 && j < i);
    }

    // Sorted position of source item idx among all the other items.
    private int rank(int idx) {
      int r = 0;
      for(int j = 0; j < keys.Count; j++) {
        // For keys [3, 1, 3] and idx 2, item 0 ties but has the lower index, and item 1 is
        // smaller, so the rank is 2.
        if(j != idx && before(j, idx)) r++;
      }
      return r;
    }

    private void handleAdded(int idx, V value) {
      // The key goes in first so that later source indices shift with the source and rank sees the
      // new item.
      keys.Insert(idx, sortKey(value));
      int pos = rank(idx);
      sorted.Insert(pos, value);
      bulkOp.handler.onAdd(pos, value);
    }

    private void handleRemoved(int idx, V value) {
      // Rank is taken while keys still holds the removed item's key, because rank reads it at idx.
      int pos = rank(idx);
      var old = sorted[pos];
      keys.RemoveAt(idx);
      sorted.RemoveAt(pos);
      bulkOp.handler.onRemove(pos, old);
    }

    private void handleUpdated(int idx, V newValue, V oldValue) {
      int oldPos = rank(idx);
      var old = sorted[oldPos];
      sorted.RemoveAt(oldPos);
      keys[idx] = sortKey(newValue);
      // rank skips idx itself, so pos is an index into sorted with the item already taken out.
      int pos = rank(idx);
      sorted.Insert(pos, newValue);
      if(pos == oldPos) {
        bulkOp.handler.onUpdate(pos, newValue, old);
      } else {
        bulkOp.handler.onRemove(oldPos, old);
        bulkOp.handler.onAdd(pos, newValue);
      }
    }

    private class Descending : IComparer<SK> {
      private IComparer<SK> inner;
      public Descending(IComparer<SK> inner) { this.inner = inner; }
      public int Compare(SK x, SK y) { return inner.Compare(y, x); }
    }
  }
}
