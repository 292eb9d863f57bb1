/*
 * Tracks which clients refer to which targets under one lock. record maps each target to a HashSet
 * of clients, so a target's count is its number of distinct clients. Removing references leaves
 * empty sets in place; purge later drops those targets and reports them, and purgeCount tells how
 * many are waiting.
 */
using System.Collections.Generic;
using SynoRel.concurrent;
namespace SynoRel.datastructure
{
    public class ReferenceCount<Client, Target>
    {
        private object writeLock = new object();

        public Dictionary<Target, HashSet<Client>> record = new Dictionary<Target, HashSet<Client>>();

        public ReferenceCount()
        {
        }

        /// <summary>
        /// Reads under the write lock, so a concurrent write cannot race this lookup.
        /// </summary>
        public int getReferenceCount(Target target)
        {
            lock (writeLock)
            {
                if (record.ContainsKey(target))
                {
                    return record[target].Count;
                }
                return 0;
            }
        }

        public void makeReference(Client client, params Target[] targets)
        {

            lock (writeLock)
            {
                foreach (Target target in targets)
                {
                    HashSet<Client> clients = null;
                    // The first reference to a target creates its client set; a repeat by the same
                    // client is absorbed by the set.
                    if (!record.TryGetValue(target, out clients))
                    {
                        clients = new HashSet<Client>();
                        record[target] = clients;
                    }
                    clients.Add(client);
                }

            }
        }

        public void removeReference(Client client, params Target[] targets)
        {
            lock (writeLock)
            {
                foreach (Target target in targets)
                {
                    // Unknown targets and clients are ignored. An emptied set stays in record,
                    // e.g. after removing the only client the target reads 0 and counts toward
                    // purgeCount.
                    if (record.ContainsKey(target))
                    {
                        HashSet<Client> clients = record[target];
                        clients.Remove(client);
                    }
                }
            }
        }

        public void removeAllReferences()
        {
            lock (writeLock)
            {
                foreach (HashSet<Client> h in record.Values)
                {
                    // Keys are kept, so every target becomes a purge candidate.
                    h.Clear();
                }
            }
        }

        public void purge(Procedure<HashSet<Target>> onPurge)
        {

            lock (writeLock)
            {
                HashSet<Target> toRemove = new HashSet<Target>();

                foreach (KeyValuePair<Target, HashSet<Client>> kvp in record)
                {
                    if (kvp.Value.Count == 0)
                    {
                        toRemove.Add(kvp.Key);
                    }
                }
                foreach (Target target in toRemove)
                {
                    record.Remove(target);
                }

                // onPurge runs while the lock is held and is called even when nothing was removed,
                // with an empty set.
                onPurge.Invoke(toRemove);
            }
        }

        public int purgeCount()
        {
            lock (writeLock)
            {


                int count = 0;
                foreach (KeyValuePair<Target, HashSet<Client>> kvp in record)
                {
                    if (kvp.Value.Count == 0)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }
}
