/*
 * Collects a batch of changes in submission order and replays them to a handler. Change objects in
 * the backing list are kept after clear and overwritten by later submits. count, not the backing
 * list's size, marks how many entries are live.
 */
using System;
using System.Collections.Generic;

namespace SynoRel.observable
{
    public class ChangeList<A, B>
    {

        private List<Change<A, B>> changeList = new List<Change<A, B>>();

        public ChangeList()
        {
        }

        public int count { get; private set; }

        public void submit(Operation op, A idx, B value) => this.submit(op, idx, value, value);

        public void submit(Operation op, A idx, B newValue, B oldValue)
        {
            // Reuses a slot left from an earlier batch when one exists. For example, after a batch
            // of 3 and clear, the next three submits allocate nothing and the fourth adds a new
            // Change.
            if (this.count < this.changeList.Count)
            {
                changeList[count].setValues(op, idx, newValue, oldValue);
            }
            else
            {
                changeList.Add(new Change<A, B>(op, idx, newValue, oldValue));
            }

            this.count++;
        }
        public void clear()
        {
            for (int i = 0; i < this.count; i++)
            {
                changeList[i].clear();
            }

            this.count = 0;
        }

        public void process(IChangeHandler<A, B> handler)
        {
            for (int i = 0; i < count; i++)
            {
                changeList[i].match(handler);
            }
        }
        public void process(SynoRel.concurrent.Procedure<A, B> onAdded, SynoRel.concurrent.Procedure<A, B> onRemoved, SynoRel.concurrent.Procedure<A, B, B> onUpdated)
        {
            for (int i = 0; i < count; i++)
            {
                changeList[i].match(onAdded, onRemoved, onUpdated);
            }
        }
    }
}
