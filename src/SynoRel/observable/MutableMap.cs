/*
 * An observable dictionary that raises an add, remove or update event for each change made through
 * its methods, while bulk groups changes into one batch. The backing Dictionary and the
 * BulkOperationSupport objects come from static pools, and the finalizer pushes them back. values,
 * keys and pairs are built lazily on first read as MutableSeq copies. Each one then registers on
 * this map, so it follows later changes.
 */
using System;
using SynoRel.pooling;
using SynoRel.concurrent;
using System.Collections;
using System.Collections.Generic;
using SynoRel.datastructure;

namespace SynoRel.observable {
public class MutableMap<K, V>:Map<K, V>, BulkChangeEvents<K, V> {
	/// <summary>
	/// Static, so one pool is shared by all maps with the same K and V. reset clears a dictionary
	/// before it is reused.
	/// </summary>
	private static KeepAlivePool<Dictionary<K, V>> dicPool = new KeepAlivePool<Dictionary<K, V>>(
		create: () => {
			return new Dictionary<K, V>();
		},
		reset: dic => { dic.Clear(); },
		keep: dic => { },
		dispose: dic => { dic.Clear(); },
		keepAliveSize: 1);
	private static KeepAlivePool<BulkOperationSupport<K, V>> bulkPool = new KeepAlivePool<BulkOperationSupport<K, V>>(
		create: () => { return new BulkOperationSupport<K, V>(); },
		reset: bulkSup => { bulkSup.clear(); },
		keep: bulkSup => { },
		dispose: bulkSup => { bulkSup.clear(); },
		keepAliveSize: 1);

	private BulkOperationSupport<K, V> bulkOp;
	protected Dictionary<K, V> dict;
	private System.Object registrations;
	private BulkOperationSupport<K, V> valueBulkOp;
	private Seq<V> _values;
	private Registration keySeqReg;
	private BulkOperationSupport<K, V> keySeqBulkOp;
	private Seq<K> _keys;
	private Registration pairsSeqReg;
	private BulkOperationSupport<K, V> pairsSeqBulkOp;
	private Seq<Pair<K, V>> _pairs;

	public MutableMap() {
		dict = dicPool.pop();
		bulkOp = bulkPool.pop();
	}


	public Event<K, V> onAdded {
		get { return bulkOp.onAdded; }
	}

	public Event<K, V> onRemoved {
		get { return bulkOp.onRemoved; }
	}

	public Event<K, V, V> onUpdated {
		get { return bulkOp.onUpdated; }
	}

	public Event<ChangeList<K, V>> onChanged {
		get { return bulkOp.onChanged; }
	}

	protected virtual int initSize {
		get { return 0; }
	}

	/// <summary>
	/// Returns the dictionary and every bulk helper taken from the pools, including those of any
	/// lazy sequences created so far.
	/// </summary>
	~MutableMap() {
		bulkPool.push(bulkOp);
		dicPool.push(dict);
		if (pairsSeqBulkOp != null) {
			bulkPool.push(pairsSeqBulkOp);
		}
		if (keySeqBulkOp != null) {
			bulkPool.push(keySeqBulkOp);
		}
		if (valueBulkOp != null) {
			bulkPool.push(valueBulkOp);
		}
	}

	/// <summary>
	/// Hands out the backing dictionary itself. Changes made through it raise no events, and
	/// values, keys and pairs do not see them.
	/// </summary>
	public static implicit operator Dictionary<K, V>(MutableMap<K, V> map) {
		return map.dict;
	}

	public void bulk(Procedure op) {
		bulkOp.bulk(op);
	}

	public void add(K key, V value) {
		// Dictionary.Add throws on a duplicate key, so no event is raised in that case.
		dict.Add(key, value);
		bulkOp.handler.onAdd(key, value);
	}

	public void remove(K key) {
		// Reading first makes a missing key throw KeyNotFoundException before anything changes or
		// is reported.
		var oldValue = dict[key];
		dict.Remove(key);
		bulkOp.handler.onRemove(key, oldValue);
	}

	public void update(K key, V value) {
		var oldValue = dict[key];
		dict[key] = value;
		bulkOp.handler.onUpdate(key, value, oldValue);
	}

	public virtual bool containsKey(K key) {
		return dict.ContainsKey(key);
	}

	public void upsert(K key, V value) {
		if (dict.ContainsKey(key)) {
			update(key, value);
		} else {
			add(key, value);
		}
	}

	public bool tryGetValue(K key, out V value) {
		return dict.TryGetValue(key, out value);
	}

	public virtual V this[K key] {
		get {
			return dict[key];
		}
		// Setting goes through upsert, so it either adds or updates and raises the matching event.
		set {
			upsert(key, value);
		}
	}

	public virtual Seq<V> values {
		get {
			if (_values == null) {
				MutableSeq<V> seq = new MutableSeq<V>();
				foreach (var v in dict.Values) {
					seq.add(v);
				}
				valueBulkOp = bulkPool.pop();
				var watcher = new ChangeHandler<K, V>(
					(key, newValue) => {
						seq.add(newValue);
					},
					(key, oldValue) => {
						seq.remove(oldValue);
					},
					(key, newValue, oldValue) => {
						// Replaces the first element equal to the old value; when values repeat,
						// that may be another key's entry.
						var oldIdx = seq.indexOf(oldValue);
						seq[oldIdx] = newValue;
					}
				);
				registrations = this.register(valueBulkOp.bulk, watcher);
				_values = seq;
			}
			return _values;
		}
	}

	public virtual Seq<K> keys {
		get {
			if (_keys == null) {
				MutableSeq<K> seq = new MutableSeq<K>();
				foreach (var k in dict.Keys) {
					seq.add(k);
				}
				keySeqBulkOp = bulkPool.pop();
				// An update changes only the value, so the key sequence has nothing to do and its
				// update handler is empty.
				var watcher = new ChangeHandler<K, V>(
					(key, newValue) => {
						seq.add(key);
					},
					(key, oldValue) => {
						seq.remove(key);
					},
					(key, newValue, oldValue) => {
					}
				);
				keySeqReg = this.register(keySeqBulkOp.bulk, watcher);
				_keys = seq;
			}
			return _keys;
		}
	}

	public virtual Seq<Pair<K, V>> pairs {
		get {
			if(_pairs == null) {
				var seq = new MutableSeq<Pair<K, V>>();
				foreach(var kvp in dict) {
					seq.add(new Pair<K, V>(kvp.Key, kvp.Value));
				}
				pairsSeqBulkOp = bulkPool.pop();
				var watcher = new ChangeHandler<K, V>(
					(key, newValue) => {
						seq.add(new Pair<K, V>(key, newValue));
					},
					(key, oldValue) => {
						seq.remove(new Pair<K, V>(key, oldValue));
					},
					(key, newValue, oldValue) => {
						// Finds the entry by building a Pair with the old value, so matching
						// depends on Pair's equality.
						var oldIdx = seq.indexOf(new Pair<K, V>(key, oldValue));
						seq[oldIdx] = new Pair<K, V>(key, newValue);
					}
				); 
				pairsSeqReg = this.register(pairsSeqBulkOp.bulk, watcher);
				_pairs = seq;
			}
			return _pairs;
		}
	}

	public IEnumerable<K> getKeys {
		get {
			// A live view of the dictionary's keys, unlike the keys sequence built above.
			return dict.Keys;
		}
	}

	public virtual IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
		return dict.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	public virtual void clear() {
		// Remove events for every entry are raised inside one batch. The dictionary is emptied
		// only after that batch returns.
		bulk(() => {
			foreach(var kvp in dict) {
				bulkOp.handler.onRemove(kvp.Key, kvp.Value);
			}
		});
		dict.Clear();
	}

	public void addRange(IEnumerable<KeyValuePair<K, V>> kvp) {
		// Grouped into one batch. A duplicate key makes add throw partway through, and the pairs
		// added before it stay in place.
		bulk(() => {
			foreach (var k in kvp) {
				add(k.Key, k.Value);
			}
		});
	}

	public void upsertRange(IEnumerable<KeyValuePair<K, V>> kvp) {
		bulk(() => {
			foreach (var k in kvp) {
				upsert(k.Key, k.Value);
			}
		});
	}


	public virtual int count {
		get {
			return dict.Count;
		}
	}
}
}
