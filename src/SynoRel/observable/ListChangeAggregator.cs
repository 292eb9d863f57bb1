/*
 * Records edits to a list as a linked list of change nodes instead of applying them, then replays
 * them onto the original list in one commit. An original node stands for a run of untouched
 * elements, an add node for one inserted value, an update node for one replaced element, and a
 * zero-length remove node for one deleted element. count tracks the sum of node lengths. Each edit
 * walks the nodes, subtracting lengths until the index falls inside one, then splits or rewrites
 * that node. The commit methods apply the nodes, fire the handler for each change and reset to one
 * original run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoRel.concurrent;
using SynoRel.datastructure;

namespace SynoRel.observable {
  /// <summary>
  /// Keeps a list of add/remove/change events since the last commit and is able to collapse
  /// repeating events into a single change event
  /// </summary>
  public class ListChangeAggregator<V> : ListOps<V> {
    private enum ChangeType {
      original, add, remove, update
    }

    /// <summary>
    /// length is how many current list positions the node occupies: the run size for original, 1
    /// for add and update, 0 for remove.
    /// </summary>
    private class ChangeInfo {
      public int length;
      public V value;
      public ChangeType type;
      public ChangeInfo(int length, ChangeType type, V value = default(V)) {
        this.length = length;
        this.value = value;
        this.type = type;
      }
      public override string ToString() {
        switch(type) {
          case ChangeType.add: return "A";
          case ChangeType.original: return "O(" + length + ")";
          case ChangeType.remove: return "R";
          case ChangeType.update: return "U";
          default: return "xxxx";
        }
      }
    }

    private List<V> origList;
    private LinkedList<ChangeInfo> nodes;
    /// <summary>
    /// Trail of every operation since the last reset; the commit methods put it into the log or the
    /// exception message when a replay fails.
    /// </summary>
    private List<String> debug = new List<string>();

    public ListChangeAggregator(List<V> list) {
      reset(list);
    }

    /// <summary>
    /// number of elements after change
    /// </summary>
    public int count { get; private set; }


    /// <summary>
    /// Drops pending changes and starts with one original run covering the whole list, so the next
    /// batch is recorded against the list as it now stands.
    /// </summary>
    public void reset(List<V> list) {
      debug = new List<string>();
      origList = list;
      nodes = new LinkedList<ChangeInfo>();

      var node = new ChangeInfo(list.Count, ChangeType.original);

      nodes.AddFirst(node);
      count = list.Count;
      debug.Add("reset: " + list.Count);
    }

    public int indexOf(V value) {
      // origIdx is where the current node begins in origList: original runs advance it by their
      // length, remove and update nodes by one, add nodes not at all. Example: [a,b,c] with b
      // removed is O(1) R O(1); searching c skips O(1) (idx 1, origIdx 1), skips R (origIdx 2),
      // then finds c at 2 in the last run, so idx stays 1.
      int idx = 0, origIdx = 0;
      var node = nodes.firstWhere(c => {
        // An original run is searched in the original list from origIdx, where the run starts;
        // added and updated values are compared directly, and idx counts list positions.
        var at = c.type == ChangeType.original ? origList.IndexOf(value, origIdx, c.length) : -1;
        // Remove nodes have length 0, so they never match.
        var match = c.type == ChangeType.original ? at >= 0 : c.length == 1 && EqualityComparer<V>.Default.Equals(c.value, value);
        if(match) {
          idx += Math.Max(at - origIdx, 0);
        } else {
          idx += c.length;
          origIdx += c.type == ChangeType.original ? c.length : c.type == ChangeType.add ? 0 : 1;
        }
        return match;
      });
      if(node == null) return -1;
      return idx;
    }

    public void insert(int idx, V value) {
      debug.Add("insert at " + idx + ", value: " + value);
      // An index equal to count lies past every node, so it is handled as an append.
      if(idx == count) {
        append(value);
        return;
      }

      var node = nodes.firstWhere(c => {
        // idx == 0 also matches a zero-length remove node, so inserting where an element was just
        // removed turns that remove into an update.
        var match = (idx == 0 || c.length > idx);
        if(!match) {
          idx -= c.length;
        }
        return match;
      });

      insertInNode(node, idx, value);
    }

    public void prepend(V value) {
      debug.Add("prepend: " + value);
      insert(0, value);
    }

    public void append(V value) {
      debug.Add("append: " + value);
      // A trailing remove node becomes an update here too; e.g. [a,b] after removeLast then
      // append(x) commits as setting index 1 to x.
      insertInNode(nodes.Last, nodes.Last.Value.length, value);
    }

    private void insertInNode(LinkedListNode<ChangeInfo> target, int idx, V value) {
      if(target.Value.type == ChangeType.remove) {
        var n = new ChangeInfo(1, ChangeType.update, value);
        nodes.AddAfter(target, n);
        nodes.Remove(target);
      } else {
        var n = new ChangeInfo(1, ChangeType.add, value);
        splice(target, idx, n);
      }

      count++;
    }

    public void removeAt(int idx) {
      debug.Add("removeAt " + idx);
      var change = new ChangeInfo(0, ChangeType.remove);
      var target = nodes.firstWhere(c => {
        // Zero-length nodes never satisfy length > idx, so the remove lands on an element still
        // present.
        var match = c.length > idx;
        if(!match) {
          idx -= c.length;
        }
        return match;
      });
      splice(target, idx, change);

      count--;
    }

    public void removeFirst() {
      debug.Add("removeFirst");
      var target = nodes.firstWhere(c => c.length != 0);
      removeOneFrom(target, true);
      count--;
    }

    public void removeLast() {
      debug.Add("removeLast");
      var target = nodes.lastWhere(c => c.length != 0);
      removeOneFrom(target, false);
      count--;
    }

    /// <summary>
    /// nodes is not empty here, because every operation that unlinks a node first links another.
    /// </summary>
    public void clear() {
      var n = nodes.First;
      do {
        var node = n;
        n = n.Next;
        var info = node.Value;
        // Each element of an original or update node is replaced by a zero-length remove node;
        // an add node was never applied, so it becomes an empty original run; remove nodes stay.
        if(info.type == ChangeType.add) {
          node.Value = new ChangeInfo(0, ChangeType.original);
        } else if(info.length > 0) {
          for(int i = 0; i < info.length; i++) {
            nodes.AddAfter(node, new ChangeInfo(0, ChangeType.remove));
          }
          nodes.Remove(node);
        }
      } while(n != null);
      count = 0;
    }

    public void update(int idx, V newValue) {
      debug.Add("update at: " + idx + ", value: " + newValue);
      var target = nodes.firstWhere(c => {
        var match = c.length > idx;
        if(!match) {
          idx -= c.length;
        }
        return match;
      });
      // Only an original run has to be split around the changed element; an add node updated this
      // way stays an add, now carrying the new value.
      if(target.Value.type == ChangeType.original) {
        var change = new ChangeInfo(1, ChangeType.update, newValue);
        splice(target, idx, change);
      } else {
        // otherwise we just replace the value in that node
        target.Value.value = newValue;
      }
    }

    /// <summary>
    /// Splits node n at idx. The change goes after n, the elements of n from idx on (one fewer when
    /// the change consumes an element) follow as a copy of n, and n keeps its first idx elements or
    /// is dropped when idx is 0. Example: O(3) with a remove at 1 becomes O(1) R O(1).
    /// </summary>
    private void splice(LinkedListNode<ChangeInfo> n, int idx, ChangeInfo change) {
      var node = n.Value;
      var rest = node.length - idx;
      // Removing an element that was itself added cancels both, leaving an empty original run
      // with nothing to apply, so the node list never becomes empty.
      if(change.type == ChangeType.remove && node.type == ChangeType.add) {
        n.Value = new ChangeInfo(0, ChangeType.original);
        return;
      }
      // move idx inside this node
      if((change.type == ChangeType.remove || change.type == ChangeType.update)) rest--;
      LinkedListNode<ChangeInfo> inserted = nodes.AddAfter(n, change);
      if(rest > 0) {
        var node2 = new ChangeInfo(rest, n.Value.type, n.Value.value);
        nodes.AddAfter(inserted, node2);
      }
      if(idx == 0) {
        nodes.Remove(n);
      } else {
        n.Value.length = idx;
      }
    }

    /// <summary>
    /// An add node at the end is cancelled into an empty original run; otherwise a remove node is
    /// placed on the side being removed and the node loses one element.
    /// </summary>
    private void removeOneFrom(LinkedListNode<ChangeInfo> n, bool fromLeft) {
      if(n.Value.type == ChangeType.add) {
        n.Value = new ChangeInfo(0, ChangeType.original);
      } else {
        var remove = new ChangeInfo(0, ChangeType.remove);
        if(fromLeft) {
          nodes.AddBefore(n, remove);
        } else {
          nodes.AddAfter(n, remove);
        }
        shrinkByOne(n);
      }
    }

    /// <summary>
    /// The post-decrement compares the old length, so a node that had one element is unlinked.
    /// </summary>
    private void shrinkByOne(LinkedListNode<ChangeInfo> n) { if(n.Value.length-- == 1) nodes.Remove(n); }

    /// <summary>
    /// Applies the changes to the original list and fires change events.
    /// </summary>
    /// <param name="handler"></param>
    public void commit(IChangeHandler<int, V> handler) {
      debug.Add("--commit--");
      try {
        // index is the position in origList as it is edited: an add inserts and moves on by one, a
        // remove deletes in place and, having length 0, stays, an update overwrites and moves on
        // by one, and an original run is skipped by its length.
        int index = 0;
        for(var n = nodes.First; n != null; n = n.Next) {
          var node = n.Value;
          debug.Add(index + ": " + node.type + " [" + node.value + "]");
          switch(node.type) {
            case ChangeType.original:
            break;
            case ChangeType.add:
            origList.Insert(index, node.value);
            handler.onAdd(index, node.value);
            break;
            case ChangeType.remove: {
              var oldValue = origList[index];
              origList.RemoveAt(index);
              handler.onRemove(index, oldValue);
            }
            break;
            case ChangeType.update: {
              var oldValue = origList[index];
              origList[index] = node.value;
              handler.onUpdate(index, node.value, oldValue);
            }
            break;
          }
          index += node.length;
        }
        reset(origList);
      } catch(Exception e) {
        LogUtil.logException(e);
        LogUtil.logError(string.Join("\n", debug.ToArray()));
        throw e;
      }
    }

    /// <summary>
    /// Applies the same changes in two passes, so that every onRemove fires before any onAdd or
    /// onUpdate.
    /// </summary>
    public void fireRemoveFirstCommit(IChangeHandler<int, V> handler) {
      debug.Add("--commit (fire all remove first)--");
      try {
        int index = 0;

        int numberOfAdds = 0;
        // remove first
        for(var n = nodes.First; n != null; n = n.Next) {
          var node = n.Value;
          debug.Add(index + ": " + node.type + " [" + node.value + "]");
          switch(node.type) {
            case ChangeType.original:
            break;
            case ChangeType.add:
            numberOfAdds++;
            break;
            case ChangeType.remove: {
              // Adds are not inserted yet but their length is counted in index, so they are
              // subtracted. Example: A(x) O(1) R over [a,b] reaches R at index 2 and removes b at
              // 2 - 1 = 1.
              var realIndex = index - numberOfAdds;
              var oldValue = origList[realIndex];
              origList.RemoveAt(realIndex);
              handler.onRemove(realIndex, oldValue);
            }
            break;
            case ChangeType.update:
            // don't fire so far to avoid doing an after removal update
            break;
          }
          index += node.length;
        }
        debug.Add("second pass");

        // The removes are already applied and have length 0, so index now matches the list as the
        // first pass left it.
        index = 0;
        // add first
        for(var n = nodes.First; n != null; n = n.Next) {
          var node = n.Value;
          debug.Add(index + ": " + node.type + " [" + node.value + "]");
          switch(node.type) {
            case ChangeType.original:
            break;
            case ChangeType.add:
            origList.Insert(index, node.value);
            handler.onAdd(index, node.value);
            break;
            case ChangeType.remove:
            break;
            case ChangeType.update: {

              var oldValue = origList[index];
              origList[index] = node.value;
              handler.onUpdate(index, node.value, oldValue);
            }
            break;
          }
          index += node.length;
        }
        reset(origList);
      } catch(Exception e) {
        // Here the trail becomes the message of a new exception that wraps the cause.
        throw new Exception(string.Join("\n", debug.ToArray()), e);
      }
    }

    public string printDebug() {
      return string.Join("\n", debug.ToArray());
    }

    /// <summary>
    /// Lists each node with the running total of lengths, e.g. " -&gt; O(1) 1 -&gt; R 1 -&gt; O(1)
    /// 2".
    /// </summary>
    public override String ToString() {
      int count = 0;
      string s = string.Empty;
      for(var n = nodes.First; n != null; n = n.Next) {
        count += n.Value.length;
        s += " -> " + n.Value.ToString() + " " + count;
      }
      return s;
    }
  }
}
