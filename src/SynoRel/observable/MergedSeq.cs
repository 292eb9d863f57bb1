/*
 * Flattens an observable sequence of sequences into one MutableSeq whose events it exposes as its
 * own. Each inner sequence gets its own registration, stored per instance in subSeqReg, and its
 * elements are appended in a batch. Removing or replacing an inner sequence unregisters it and
 * removes its elements by value. Positions in the merged result follow arrival order, not the
 * order of the inner sequences.
 */
using SynoRel.pooling;
using SynoRel.concurrent;
using System.Collections.Generic;

namespace SynoRel.observable {
public class MergedSeq<V>: Seq<V>, BulkChangeEvents<int, V> {
	private Seq<Seq<V>> origCol;
	private Registration origColReg;
	private MutableSeq<V> mergedSeq = new MutableSeq<V>();
	private Dictionary<Seq<V>, Registration> subSeqReg = new Dictionary<Seq<V>, Registration>();

	public MergedSeq(Seq<Seq<V>> s) {
		origCol = s;
		// Subscribes first, then replays the existing inner sequences through handleAddedSeq.
		origColReg = origCol.register(handleAddedSeq, handleRemovedSeq, handleUpdatedSeq);
		origCol.forEachIdx(handleAddedSeq);
	}

	public Event<int, V> onAdded {
		get { return mergedSeq.onAdded; }
	}

	public Event<int, V> onRemoved {
		get { return mergedSeq.onRemoved; }
	}

	public Event<int, V, V> onUpdated {
		get { return mergedSeq.onUpdated; }
	}

	public Event<ChangeList<int, V>> onChanged {
		get {return mergedSeq.onChanged; }
	}

	private void handleAddedElement(int idx, V value) {
		mergedSeq.add(value);
	}

	private void handleRemovedElement(int idx, V value) {
		// Removes the first equal element in the merged list. When values repeat, that element may
		// have come from a different inner sequence.
		mergedSeq.remove(value);
	}

	private void handleUpdatedElement(int idx, V newValue, V oldValue) {
		var mergedIdx = mergedSeq.indexOf(oldValue);
		mergedSeq.update(mergedIdx, newValue);
	}

	private void handleAddedSeq(int idx, Seq<V> subSeq) {
		// Dictionary.Add throws if the same inner sequence instance is added while it is already
		// present.
		subSeqReg.Add(subSeq, subSeq.register(handleAddedElement, handleRemovedElement, handleUpdatedElement));
		mergedSeq.bulk(() => {
			subSeq.forEachIdx(handleAddedElement);
		});
	}

	private void handleRemovedSeq(int idx, Seq<V> subSeq) {
		subSeqReg[subSeq].unregister();
		subSeqReg.Remove(subSeq);
		mergedSeq.bulk(() => {
			subSeq.forEachIdx(handleRemovedElement);
		});
	}

	/// <summary>
	/// The removal and the re-add run inside one batch.
	/// </summary>
	private void handleUpdatedSeq(int idx, Seq<V> newSubSeq, Seq<V> OldSubSeq) {
		mergedSeq.bulk(() => {
			handleRemovedSeq(idx, OldSubSeq);
			handleAddedSeq(idx, newSubSeq);
		});
	}

	public V this[int idx] {
		get { return mergedSeq[idx]; }
	}
	
	public int count {
		get {
			return mergedSeq.count;
		}
	}

	public IEnumeratorCV<V> itor {
		get { return mergedSeq.itor; }
	}
}
}
