/*
 * Holds delegates in a slot list and invokes each with the same arguments through DynamicInvoke.
 * Removal puts a per-instance sentinel in the slot and records the index in emptyIndex, and add
 * refills the last recorded index before appending, so other entries never shift. With
 * useHashedIndex, indexMap maps each delegate to its slots, so remove skips the linear search.
 */
using System;
using System.Collections.Generic;
using SynoRel;
using SynoRel.pooling;
using System.Collections.ObjectModel;
namespace SynoRel.delegates
{
    public class CompoundDelegate
    {
        private List<Delegate> delegates = new List<Delegate>();
        private Dictionary<Delegate, List<int>> indexMap;
        private List<int> emptyIndex = new List<int>();
        private Delegate emptyDelegate = new Action(() => { });
        private readonly bool useHashedIndex;

        public CompoundDelegate(bool useHashedIndex)
        {

            this.useHashedIndex = useHashedIndex;
            if (useHashedIndex)
            {
                indexMap = new Dictionary<Delegate, List<int>>();
            }
        }

        /// <summary>
        /// Counts live delegates, not slots; sentinel slots are excluded.
        /// </summary>
        public int count { get; private set; }

        public void add(Delegate d)
        {
            int foundIndex = delegates.Count;
            if (emptyIndex.Count == 0)
            {
                delegates.Add(d);
            }
            else
            {
                foundIndex = emptyIndex.removeLast();
                delegates[foundIndex] = d;
            }
            if (useHashedIndex)
            {
                List<int> list;
                if (!indexMap.TryGetValue(d, out list))
                {
                    list = ListPool<int>.Claim(1);
                    indexMap.Add(d, list);
                }
                // Adding the same delegate twice gives it two slots, both recorded here.
                list.Add(foundIndex);
            }

            count++;
        }
        public void remove(Delegate d)
        {
            int foundIndex = -1;
            if (useHashedIndex)
            {

                List<int> list;
                if (indexMap.TryGetValue(d, out list))
                {
                    // Frees the slot recorded most recently for this delegate; the pooled list
                    // goes back through Recycle once it empties.
                    foundIndex = list.removeLast();
                    if (list.Count == 0)
                    {
                        indexMap.Remove(d);
                        list.Recycle();
                    }
                }
            }
            else
            {
                // Without the map, this is a linear search for the first slot equal to d.
                foundIndex = delegates.FindIndex(d.Equals);
            }
            if (foundIndex != -1)
            {
                delegates[foundIndex] = emptyDelegate;
                emptyIndex.Add(foundIndex);
                count--;
            }

            trySortEmpty();
        }

        //sort the empty index in descending order when many slots are empty.
        private void trySortEmpty()
        {
            // Example: 4 live in 10 slots qualifies. Sorting descending puts the lowest free index
            // last, so add reuses holes near the front first.
            if (count >= 3 && delegates.Count >= 2 * count)
            {
                emptyIndex.Sort((a, b) => -1 * a.CompareTo(b));
            }
        }

        public void invoke(params object[] args)
        {
            if (count > 0)
            {
                for (int i = 0; i < delegates.Count; i++)
                {
                    // Skips by reference to this instance's sentinel.
                    if (ReferenceEquals(delegates[i], emptyDelegate))
                    {
                        continue;
                    }
                    delegates[i].DynamicInvoke(args);
                }
            }
        }

        public ReadOnlyCollection<Delegate> getInvocationList()
        {
            // The view includes sentinel slots and reflects later changes to the list.
            return delegates.AsReadOnly();
        }

    }
}
