/*
 * Single-value sequence holding the left-to-right fold of origCol, recomputed in full on every
 * add, update, remove or changed event from the source. An empty source unsets the value, and one
 * item is taken as is without calling reduceFn.
 */
using SynoRel.concurrent;

namespace SynoRel.observable {
    public class ReducedSeq<A> : MutableSingleSeq<A> {
        private Seq<A> origCol;
        private Function<A, A, A> reduceFn;
        private System.Collections.Generic.List<Registration> registrations = new System.Collections.Generic.List<Registration>();

        public ReducedSeq(Seq<A> origCol, Function<A, A, A> reduceFn) {
            this.reduceFn = reduceFn;
            this.origCol = origCol;
            this.recalculate();
            registrations.Add(
                origCol.onAdded.register((idx, value) => {
                    this.recalculate();
            }));
            registrations.Add(
                origCol.onUpdated.register((idx, newValue, oldValue) => {
                    this.recalculate();
            }));
            registrations.Add(
                origCol.onRemoved.register((idx, value) => {
                    this.recalculate();
            }));
            registrations.Add(
                origCol.onChanged.register((changes) => {
                    this.recalculate();
            }));
        }

        private void recalculate() {
            var count = origCol.count;
            if (count == 0) {
                unSet();
            } else if (count == 1) {
                content = origCol[0];
            } else {
                content = this.reduce(origCol);
            }
        }

        private A reduce(Seq<A> values) {
            // With [1, 2, 3] and addition the result is (1 + 2) + 3 = 6.
            A acc = values[0];
            for (int i = 1; i < values.count; ++i) {
                A curr = values[i];
                acc = reduceFn(acc, curr);
            }
            return acc;
        }
    }
}
