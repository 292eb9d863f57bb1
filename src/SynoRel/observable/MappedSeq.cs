/*
 * Keeps a List<B> of mapFn results parallel to a Seq<A>. The constructor maps every element
 * together with its index. The handlers registered on the source insert, remove or replace the
 * entry at the same index and raise the event again through bulkOp with mapped values. Reads and
 * count come from this list, not from the source.
 */
using System.Collections.Generic;
using SynoRel.concurrent;
using SynoRel.datastructure;

namespace SynoRel.observable {
  public class MappedSeq<A, B> : Seq<B>, BulkChangeEvents<int, B> {
    private Seq<A> origCol;
    private List<B> sb;
    private Function<int, A, B> mapFn;

    private BulkOperationSupport<int, B> bulkOp;
    private object origColRegistration;

    public MappedSeq(Seq<A> origCol, Function<int, A, B> mapFn) {
      this.origCol = origCol;
      this.sb = new List<B>();
      this.mapFn = mapFn;

      foreach(var pair in origCol.asEnumerable().zipWithIndex()) {
        var idx = pair.a;
        var v = pair.b;
        var mapped = mapFn(idx, v);
        sb.Add(mapped);
      }

      this.bulkOp = new BulkOperationSupport<int, B>();
      var changeHandler = new ChangeHandler<int, A>(
        handleAdded,
        handleRemoved,
        handleUpdated
        );

      this.origColRegistration = origCol.register(this.bulkOp.bulk, changeHandler);

    }

    #region ChangeEvents<int, B> Members

    public Event<int, B> onAdded { get { return bulkOp.onAdded; } }
    public Event<int, B> onRemoved { get { return bulkOp.onRemoved; } }
    public Event<int, B, B> onUpdated { get { return bulkOp.onUpdated; } }
    public Event<ChangeList<int, B>> onChanged { get { return bulkOp.onChanged; } }
    #endregion

    /// <summary>
    /// mapFn sees the index at the time of the change; entries already in sb are not remapped when
    /// later inserts or removals shift their positions.
    /// </summary>
    private void handleAdded(int idx, A a) {
      var mapped = mapFn(idx, a);
      sb.Insert(idx, mapped);
      bulkOp.handler.onAdd(idx, mapped);
    }

    /// <summary>
    /// The removed entry is taken from sb rather than mapping a again, so the event carries the
    /// value listeners saw before.
    /// </summary>
    private void handleRemoved(int idx, A a) {
      var mapped = sb[idx];
      sb.RemoveAt(idx);
      bulkOp.handler.onRemove(idx, mapped);
    }

    private void handleUpdated(int idx, A newValue, A oldValue) {
      var oldMapped = sb[idx];
      var mapped = mapFn(idx, newValue);
      sb[idx] = mapped;
      bulkOp.handler.onUpdate(idx, mapped, oldMapped);
    }

    #region Indexable<B> Members

    public B this[int idx] { get { return sb[idx]; } }

    public int count { get { return sb.Count; } }
    #endregion

    #region Observable<B> Members

    public IEnumeratorCV<B> itor { get { return new EnumeratorCV<B>(sb); } }
    #endregion

  }
}
