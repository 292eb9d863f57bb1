/*
 * Presents a child map layered over a parent map as one observable map, where a key in the child
 * hides the same key in the parent. The constructor copies into inherited the parent entries whose
 * keys the child lacks. It then subscribes to both maps so that inherited stays in step and each
 * change to the combined view is raised again on the shared bulkOp events. Lookups, counts and
 * enumeration read the child first and inherited second.
 */
using System;
using SynoRel.pooling;
using SynoRel.concurrent;
using System.Collections;
using System.Collections.Generic;
using SynoRel.datastructure;

namespace SynoRel.observable {

public class MapWithFallback<K, V>: Map<K, V>, BulkChangeEvents<K, V>
	where V: class {
	private BulkOperationSupport<K, V> bulkOp;
	private Map<K, V> child;
	private Map<K, V> parent;
	/// <summary>
	/// Parent entries whose key the child lacks. Its keys are kept apart from the child's keys, and
	/// count and enumeration rely on that.
	/// </summary>
	private MutableMap<K, V> inherited;
	private System.Object childRegistration;
	private System.Object parentRegistration;
	private Seq<V> joinedValues;
	private Seq<K> _keys;

	public MapWithFallback(Map<K, V> child, Map<K, V> parent) {
		this.child = child;
		this.parent = parent;
		inherited = new MutableMap<K, V>();
		foreach (var kvp in parent) {
			if (!child.containsKey(kvp.Key)) {
				inherited.add(kvp.Key, kvp.Value);
			}
		}

		// capture changes in child
		bulkOp = new BulkOperationSupport<K, V>();
		childRegistration = child.register(bulkOp.bulk, new ChangeHandler<K, V>(
			(key, value) => {
				// A child key that was hiding a parent value is reported as an update, not an add.
				// For example, with parent {a:1} and an empty child, adding a:2 to the child gives
				// update(a, 2, 1).
				if (inherited.containsKey(key)) {
					var oldValue = inherited[key];
					inherited.remove(key);
					bulkOp.handler.onUpdate(key, value, oldValue);
				} else {
					bulkOp.handler.onAdd(key, value);
				}
			},
			(key, oldValue) => {
				// When the child drops a key the parent still has, the parent value shows through
				// again. So the change is an update, such as update(a, 1, 2).
				if (parent.containsKey(key)) {
					var newValye = parent[key];
					inherited.add(key, newValye);
					bulkOp.handler.onUpdate(key, newValye, oldValue);
				} else {
					bulkOp.handler.onRemove(key, oldValue);
				}
			},
			(key, newValue, oldValue) => {
				bulkOp.handler.onUpdate(key, newValue, oldValue);
			}
		));

		parentRegistration = parent.register(bulkOp.bulk, new ChangeHandler<K, V>(
			(key, value) => {
				// Parent changes to keys the child holds are not visible through this map, so they
				// are ignored here and in the two handlers below.
				if (!child.containsKey(key)) {
					inherited.add(key, value);
					bulkOp.handler.onAdd(key, value);
				}
			},
			(key, oldValue) => {
				if (!child.containsKey(key)) {
					inherited.remove(key);
					bulkOp.handler.onRemove(key, oldValue);
				}
			},
			(key, newValue, oldValue) => {
				if (!child.containsKey(key)) {
					inherited[key] = newValue;
					bulkOp.handler.onUpdate(key, newValue, oldValue);
				}
			}
		));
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
		return child.containsKey(key) || inherited.containsKey(key);
	}

	public bool tryGetValue(K key, out V val) {
		if (child.tryGetValue(key, out val)) {
			return true;
		}
		return inherited.tryGetValue(key, out val);
	}

	public V this[K key] {
		get {
			return child.containsKey(key) ? child[key] : inherited[key];
		}
	}

	public Seq<V> values {
		get {
			// Built on first read and reused after that.
			if (joinedValues == null) {
				joinedValues = child.values.join(inherited.values);
			}
			return joinedValues;
		}
	}

	public Seq<K> keys {
		get {
			throw new NotSupportedException("Currently not supported, can be implemented if required.");
		}
	}

	public int count {
		get {
			// No key is counted twice, because inherited never holds a key the child has.
			return child.count + inherited.count;
		}
	}

	public IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
		foreach (var kvp in child) {
			yield return kvp;
		}
		foreach (var kvp in inherited) {
			yield return kvp;
		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
}
