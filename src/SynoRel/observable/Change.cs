/*
 * Records one change to an indexed collection (the kind of operation, the index, and the new and
 * old values) and passes it to add, remove or update callbacks. Instances are mutable and
 * reusable. setValues and withValues overwrite all four fields, and clear resets them so a pooled
 * object keeps no values.
 */
using System;

namespace SynoRel.observable
{
    public class Change<A, B> : IChange<A, B>, SynoRel.pooling.IPoolObject
    {

        private A idx;

        private B newValue;

        private B oldValue;

        private Operation op;

        public Change() { }
        /// <summary>
        /// With one value, new and old are the same. A Remove recorded this way carries the removed
        /// value in newValue, which match passes to onRemoved.
        /// </summary>
        public Change(Operation op, A idx, B value) : this(op, idx, value, value) { }
        public Change(Operation op, A idx, B newValue, B oldValue)
        {
            this.setValues(op, idx, newValue, oldValue);
        }

        public void setValues(Operation op, A idx, B value) => setValues(op, idx, value, value);

        public void setValues(Operation op, A idx, B newValue, B oldValue)
        {
            this.op = op;
            this.idx = idx;
            this.newValue = newValue;
            this.oldValue = oldValue;
        }

        /// <summary>
        /// Overwrites this instance and returns it, so an object can be filled and handed on in one
        /// expression.
        /// </summary>
        public Change<A, B> withValues(Operation op, A idx, B value)
        {
            this.setValues(op, idx, value);
            return this;
        }

        public Change<A, B> withValues(Operation op, A idx, B newValue, B oldValue)
        {
            this.setValues(op, idx, newValue, oldValue);
            return this;
        }

        public void clear()
        {
            this.op = Operation.None;
            this.idx = default(A);
            this.newValue = default(B);
            this.oldValue = default(B);
        }

        public void match(IChangeHandler<A, B> handler) => match(handler.onAdd, handler.onRemove, handler.onUpdate);

        public void match(SynoRel.concurrent.Procedure<A, B> onAdded, SynoRel.concurrent.Procedure<A, B> onRemoved, SynoRel.concurrent.Procedure<A, B, B> onUpdated)
        {
            // A cleared or default-built change has Operation.None and falls to the default
            // branch. match must only be called on a change whose values have been set.
            switch (op)
            {
                case Operation.Add:
                    onAdded(idx, newValue); break;

                case Operation.Remove:
                    onRemoved(idx, newValue); break;

                case Operation.Update:
                    onUpdated(idx, newValue, oldValue); break;

                default: throw new ArgumentException();
            }
        }
    }
}
