/*
 * Joins two observable maps into one read-only view whose lookups prefer m1 over m2. Every add,
 * remove and update from either source goes unchanged to the shared bulkOp events, so a key held
 * by both maps is reported for changes in each. Enumeration yields m1's pairs and then m2's,
 * including both copies of a shared key.
 */
using System;
using SynoRel.pooling;
using SynoRel.concurrent;
using System.Collections;
using System.Collections.Generic;
using SynoRel.datastructure;

namespace SynoRel.observable {
public class MergedMap<K, V>:Map<K, V>, BulkChangeEvents<K, V>
	where V: class {
	private BulkOperationSupport<K, V> bulkOp;
	private Map<K, V> m1;
	private Map<K, V> m2;
	private System.Object m1Registration;
	private System.Object m2Registration;

	public MergedMap(Map<K, V> m1, Map<K, V> m2) {
		this.m1 = m1;
		this.m2 = m2;
		this.bulkOp = new BulkOperationSupport<K, V>();
		// One handler serves both registrations, so an event carries no sign of which map it came
		// from.
		var watcher = new ChangeHandler<K, V>(
			(key, value) => {
				bulkOp.handler.onAdd(key, value);
			},
			(key, oldValue) => {
				bulkOp.handler.onRemove(key, oldValue);
			},
			(key, newValue, oldValue) => {
				bulkOp.handler.onUpdate(key, newValue, oldValue);
			}
		);
		m1Registration = m1.register(bulkOp.bulk, watcher);
		m2Registration = m2.register(bulkOp.bulk, watcher);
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

	public bool containsKey(K key) {
		return m1.containsKey(key) || m2.containsKey(key);
	}

	public bool tryGetValue(K key, out V val) {
		if (m1.tryGetValue(key, out val)) {
			return true;
		}
		return m2.tryGetValue(key, out val);
	}

	public V this[K key] {
		get {
			// m1 wins when both maps hold the key; a key in neither map reaches m2's indexer.
			return m1.containsKey(key) ? m1[key] : m2[key];
		}
	}

	public Seq<V> values {
		get {
			return m1.values.join(m2.values);
		}
	}

	public Seq<K> keys {
		get {
			throw new NotSupportedException("Currently not supported, can be implemented if required.");
		}
	}
	
	public IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
		foreach (var kvp in m1) {
			yield return kvp;
		}
		foreach (var kvp in m2) {
			yield return kvp;
		}
	}
	
	public int count {
		get {
			// Comes from the joined values of both maps rather than from distinct keys.
			return values.count;
		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
}
