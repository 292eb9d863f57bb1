/*
 * Registration containers let many subscriptions be undone together. RegistrationGroup holds a
 * flat list that it borrows from a static pool. RegistrationGroupMap keeps one RegistrationGroup
 * per key and creates it on first add. RegistrationMap keeps exactly one registration per key. In
 * each container, unregister() unregisters every held registration and then empties the container,
 * and unregister(key) does the same for one key and ignores unknown keys.
 */
using SynoRel.pooling;
using System.Collections.Generic;

namespace SynoRel.concurrent {
    /** 
     * Used in conjunction with BulkChangeEvents to "group up" all registrations,
     * and unregister them in one shot. This is useful when temporarily modifying a group of objects.
     */
    public class RegistrationGroupMap<T> : Registration {
        private readonly Dictionary<T, RegistrationGroup> regs;

        public RegistrationGroupMap() {
            this.regs = new Dictionary<T, RegistrationGroup>();
        }

        /// <summary>
        /// Repeated calls with the same key accumulate into that key's single group.
        /// </summary>
        public void addRegistration(T key, Registration reg) {
            RegistrationGroup group;
            if (!regs.TryGetValue(key, out group)) {
                group = new RegistrationGroup();
                regs.Add(key, group);
            }
            group.addRegistration(reg);
        }

        public void unregister(T key) {
            RegistrationGroup group;
            if (regs.TryGetValue(key, out group)) {
                // The group is unregistered before its key is dropped, so nothing it holds stays
                // active once the key is gone.
                group.unregister();
                regs.Remove(key);
            }
        }

        public void unregister() {
            foreach (var reg in regs.Values) {
                reg.unregister();
            }
            regs.Clear();
        }
    }

    public class RegistrationMap<T> : Registration {
        private readonly Dictionary<T, Registration> regs;

        public RegistrationMap() {
            this.regs = new Dictionary<T, Registration>();
        }

        public void addRegistration(T key, Registration reg) {
            // Dictionary.Add throws ArgumentException for a key that is already present, so a key
            // must be unregistered before it is reused.
            regs.Add(key, reg);
        }

        public void unregister(T key) {
            Registration grp;
            if (regs.TryGetValue(key, out grp)) {
                grp.unregister();
                regs.Remove(key);
            }
        }

        public void unregister() {
            foreach (var reg in regs.Values) {
                reg.unregister();
            }
            regs.Clear();
        }
    }

    /**
     * Used in conjunction with BulkChangeEvents to "group up" all registrations,
     * and unregister them in one shot. This is useful when temporarily modifying a group of objects.
     */
    public class RegistrationGroup : Registration {
        private readonly List<Registration> regs;
        /// <summary>
        /// Every RegistrationGroup draws its backing list from this one static pool, and the
        /// finalizer hands lists back to it.
        /// </summary>
        private static KeepAlivePool<List<Registration>> listPool = new KeepAlivePool<List<Registration>>(
            () => new List<Registration>(),
            list => list.Clear(),
            list => { },
            list => list.Clear(), 
            1);

        public RegistrationGroup(params Registration[] regs) {
            this.regs = listPool.pop();
            this.regs.AddRange(regs);
        }

        /// <summary>
        /// When a group is collected, it still unregisters whatever it holds and then returns its
        /// list to the pool.
        /// </summary>
        ~RegistrationGroup() {
            unregister();
            listPool.push(regs);
        }

        /// <summary>
        /// The list is cleared afterwards, so calling unregister again does nothing more.
        /// </summary>
        public void unregister() {
            for (int i = 0; i < regs.Count; ++i) {
                regs[i].unregister();
            }
            regs.Clear();
        }

        public void addRegistration(Registration reg) {
            regs.Add(reg);
        }

        public void addRegistration(params Registration[] regs) {
            this.regs.AddRange(regs);
        }
    }
}
