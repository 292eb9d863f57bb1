/*
 * Holds at most one value, at index 0, and raises sequence-style events as that value is set,
 * changed or unset. It fires its SmartEvents directly rather than batching them.
 */
using SynoRel.pooling;
using SynoRel.concurrent;
using System;

namespace SynoRel.observable {
public class MutableSingleSeq<A>: SingleSeq<A> {
	private bool hasValue = false;
	private A _content;
	private SmartEvent<int, A> _added = new SmartEvent<int, A>();
	private SmartEvent<int, A> _removed = new SmartEvent<int, A>();
	private SmartEvent<int, A, A> _updated = new SmartEvent<int, A, A>();
	private SmartEvent<ChangeList<int, A>> _changed = new SmartEvent<ChangeList<int, A>>();

	public MutableSingleSeq() {
	}

	public MutableSingleSeq(A content) {
		this.content = content;
	}

	public Event<int, A> onAdded {
		get { return _added; }
	}

	public Event<int, A> onRemoved {
		get { return _removed; }
	}

	public Event<int, A, A> onUpdated {
		get { return _updated; }
	}

	public Event<ChangeList<int, A>> onChanged {
		get {return _changed; }
	}
	
	public A content {
		get {
			if (!hasValue) {
				throw new Exception("value not set");
			}
			return _content;
		}
		set {
			if (!hasValue) {
				_content = value;
				hasValue = true;
				_added.fire(0, value);
			}
			else if (!Equals(value, _content)) {
				var old = _content;
				_content = value;
				_updated.fire(0, value, old);
			}
		}
	}
	
	public bool tryGetContent(out A value) {
		// _content is handed out even when no value is set, so only the return value tells whether
		// it counts.
		value = _content;
		return hasValue;
	}

	public void unSet() {
		hasValue = false;
		// The old value stays in _content and is sent with the remove event. Calling this when
		// nothing is set still fires the event.
		_removed.fire(0, _content);
	}

	public A this[int idx] {
		// idx is ignored, and content throws when nothing is set.
		get { return content; }
	}
	
	public int count {
		get {
			return hasValue? 1: 0;
		}
	}

	public IEnumeratorCV<A> itor {
		get {
			return hasValue? new SingleEnumeratorCV<A>(_content): new SingleEnumeratorCV<A>();
		}
	}
}
}
