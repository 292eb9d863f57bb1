/*
 * Presents a source sequence together with padding elements, so the result has at least padToCount
 * items while the source is shorter. Padding lives in its own MutableSeq, joined after the source,
 * or before it when padLeft is set. Indexing, count, enumeration and every event are forwarded to
 * that joined view. A source add drops one padding element, and a source removal adds one back
 * while the source is below padToCount.
 */
using SynoRel.concurrent;

namespace SynoRel.observable {
    public class PaddedSeq<I, A, B> : Seq<I>
        where A : I
        where B : I {

        private Function<B> createPaddingFn;
        private MutableSeq<B> paddings = new MutableSeq<B>();
        private Seq<A> origCol;
        private Seq<I> joinedSeq;
        private Registration reg;
        private int padToCount;

        public PaddedSeq(Seq<A> s, Function<B> createPaddingFn, int padToCount, bool padLeft = false) {
            this.origCol = s;
            this.padToCount = padToCount;
            this.createPaddingFn = createPaddingFn;

            if (padLeft) {
                joinedSeq = paddings.join<I, B, A>(s);
            } else {
                joinedSeq = s.join<I, A, B>(paddings);
            }

            // With padToCount 5 and 3 source items this creates 2 paddings. At or above padToCount
            // the loop does not run.
            for (int i = 0; i < padToCount - s.count; ++i) {
                paddings.add(createPaddingFn());
            }

            reg = s.register(handleAdded, handleRemoved, handleUpdated);
        }

        public Event<int, I> onAdded {
            get { return joinedSeq.onAdded; }
        }

        public Event<int, I> onRemoved {
            get { return joinedSeq.onRemoved; }
        }

        public Event<int, I, I> onUpdated {
            get { return joinedSeq.onUpdated; }
        }

        public Event<ChangeList<int, I>> onChanged {
            get { return joinedSeq.onChanged; }
        }

        private void handleAdded(int idx, A elem) {
            // The padding at index 0 is dropped on each add, whichever side the padding is on.
            if (paddings.count > 0) {
                paddings.removeAt(0);
            }
        }

        private void handleRemoved(int idx, A elem) {
            // The count read here is after the removal. With padToCount 5, a drop from 5 to 4
            // items adds one padding.
            if (origCol.count < padToCount) {
                paddings.add(createPaddingFn());
            }
        }

        private void handleUpdated(int idx, A newElem, A oldElem) {
            // No need.
        }

        public I this[int idx] {
            get { return joinedSeq[idx]; }
        }

        public int count {
            get { return joinedSeq.count; }
        }

        public IEnumeratorCV<I> itor {
            get { return joinedSeq.itor; }
        }
    }
}
