/*
 * An observable list that raises an indexed add, remove or update event for each change made
 * through its methods, while bulk groups changes into one batch. The backing List and the
 * BulkOperationSupport come from static pools, and the finalizer pushes both back.
 */
using SynoRel.pooling;
using SynoRel.concurrent;
using System.Collections.Generic;
using System;

namespace SynoRel.observable {
public class MutableSeq<V>: Seq<V>, BulkChangeEvents<int, V> {
	private static KeepAlivePool<List<V>> listPool = new KeepAlivePool<List<V>>(
		create: () => {
			return new List<V>();
		},
		reset: list => { list.Clear(); },
		keep: list => { },
		dispose: list => { list.Clear(); },
		keepAliveSize: 1);
	private static KeepAlivePool<BulkOperationSupport<int, V>> bulkPool = new KeepAlivePool<BulkOperationSupport<int, V>>(
		create: () => { return new BulkOperationSupport<int, V>(); },
		reset: bulkSup => { bulkSup.clear(); },
		keep: bulkSup => { },
		dispose: bulkSup => { bulkSup.clear(); },
		keepAliveSize: 1);

	private BulkOperationSupport<int, V> bulkOp;
	private List<V> list;
	
	public MutableSeq(): this(new List<V>()) { }

	public MutableSeq(IEnumerable<V> init) {
		bulkOp = bulkPool.pop();
		list = listPool.pop();
		// A pooled list is cleared on reset, so init's items are its only content.
		list.AddRange(init);
	}

	public Event<int, V> onAdded {
		get { return bulkOp.onAdded; }
	}

	public Event<int, V> onRemoved {
		get { return bulkOp.onRemoved; }
	}

	public Event<int, V, V> onUpdated {
		get { return bulkOp.onUpdated; }
	}

	public Event<ChangeList<int, V>> onChanged {
		get { return bulkOp.onChanged; }
	}

	~MutableSeq() {
		bulkPool.push(bulkOp);
		listPool.push(list);
	}

	public void bulk(Procedure op) {
		bulkOp.bulk(op);
	}

	public void insert(int idx, V value) {
		list.Insert(idx, value);
		bulkOp.handler.onAdd(idx, value);
	}

	public void add(V value) {
		// The index is taken before appending, so a list of three elements reports index 3.
		int idx = list.Count;
		list.Add(value);
		bulkOp.handler.onAdd(idx, value);
	}

	public void addRange(IEnumerable<V> values) {
		bulkOp.bulk(() => {
			foreach(var v in values) {
				add(v);
			}
		});
	}

	public void remove(V value) {
		// Removes the first equal element. An absent value gives -1, and RemoveAt then throws.
		var idx = list.IndexOf(value);
		list.RemoveAt(idx);
		bulkOp.handler.onRemove(idx, value);
	}

	public void removeAt(int idx) {
		var value = list[idx];
		list.RemoveAt(idx);
		bulkOp.handler.onRemove(idx, value);
	}

	public void update(int idx, V value) {
		var oldValue = list[idx];
		this.list[idx] = value;
		bulkOp.handler.onUpdate(idx, value, oldValue);
	}

	public void clear() {
		bulkOp.bulk(() => {
			for (int i = 0; i < list.Count; i++) {
				// Every element is reported at index 0, as if removed from the front one by one.
				// For example, [a, b, c] gives (0, a), (0, b), (0, c).
				bulkOp.handler.onRemove(0, list[i]);
			}
			// Emptied before the batch goes out, so its listeners see the list as it ends up.
			list.Clear();
		});
	}

	public V this[int idx] {
		get {
			return list[idx];
		}
		set {
			update(idx, value);
		}
	}

	public int indexOf(V value) {
		return list.IndexOf(value);
	}

	public int count {
		get {
			return list.Count;
		}
	}

	public IEnumeratorCV<V> itor {
		// Each read creates a new enumerator over the live list.
		get { return new EnumeratorCV<V>(list); }
	}
}
}
