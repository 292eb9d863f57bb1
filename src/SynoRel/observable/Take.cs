/*
 * Fixed windows over RangeImpl. TakeFirst covers (0, 1) and exposes its item as content. TakeLeft
 * keeps the first takeAmount items. TakeRight keeps the last takeAmount items by recomputing the
 * range whenever onMaxChanged fires.
 */
using SynoRel.datastructure;
using System;

namespace SynoRel.observable {
    public class TakeFirst<V> : RangeImpl<V>, SingleSeq<V> {
        public TakeFirst(Seq<V> origCol, bool strictSizing): base(origCol, new Pair<int, int>(0, 1), strictSizing) {
        }

        public bool tryGetContent(out V content) {
            if (this.count > 0) {
                content = this[0];
                return true;
            }
            content = default(V);
            return false;
        }

        public V content {
            get {
                // Throws on an empty window. tryGetContent is the non-throwing form.
                if(count == 0) { throw new Exception("Empty sequence!"); }
                return this[0];
            }
        }
    }

    public class TakeRight<V> : RangeImpl<V> {
        public readonly int takeAmount;
        private SynoRel.concurrent.Registration maxChangedReg;

        public TakeRight(Seq<V> origCol, int takeAmount, bool strictSizing)
            : base(origCol, new Pair<int, int>(0, takeAmount), strictSizing) {
            this.takeAmount = takeAmount;
            maxChangedReg = onMaxChanged.register(() => {
                // With 7 items and takeAmount 3 the range is (4, 7). With 2 items it is (0, 2).
                range = new Pair<int, int>(Math.Max(0, origCol.count - takeAmount), origCol.count);
            });
            // Set once here, because the base constructor starts at (0, takeAmount) and no change
            // event has fired yet.
            range = new Pair<int, int>(Math.Max(0, origCol.count - takeAmount), origCol.count);
        }
    }

    public class TakeLeft<V> : RangeImpl<V> {
        public TakeLeft(Seq<V> origCol, int takeAmount, bool strictSizing)
            : base(origCol, new Pair<int, int>(0, takeAmount), strictSizing) {
        }
    }
}
