/*
 * Lazily created singletons tie weak-reference caches to one purge hook. Each RegistrationCache<A>
 * is a separate singleton per type argument, and its constructor subscribes its own purge to
 * RegistrationHelper's onPurge. A single RegistrationHelper.instance.purge() call therefore sweeps
 * every cache created so far, dropping entries whose weakly referenced key target has been
 * collected.
 */
using System;
using System.Collections.Generic;

namespace SynoRel {
    public class RegistrationHelper {
        private static RegistrationHelper _instance;
        public static RegistrationHelper instance {
            get {
                // The instance is created on first read and reused afterwards.
                if (_instance == null) { _instance = new RegistrationHelper(); } 
                return _instance;
            }
        }

        public Action onPurge;

        public void purge() {
            if (onPurge != null) {
                onPurge.dispatch();
            }
        }
    }

    public class RegistrationCache<A> {
        private static RegistrationCache<A> _instance;
        public static RegistrationCache<A> instance {
            get {
                if (_instance == null) { _instance = new RegistrationCache<A>(); }
                return _instance;
            }
        }

        public Dictionary<WeakReference, SynoRel.concurrent.RegistrationImpl<A>> weakRefCache = 
            new Dictionary<WeakReference, concurrent.RegistrationImpl<A>>();

        /// <summary>
        /// The constructor is private, so it runs once per A, when instance is first read, and
        /// registers purge exactly once for that type argument.
        /// </summary>
        private RegistrationCache() {
            RegistrationHelper.instance.onPurge += purge;
        }

        public void purge() {
            // Dead keys are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            var removes = new List<WeakReference>();
            foreach(var kv in weakRefCache) {
                if (!kv.Key.IsAlive) { removes.Add(kv.Key); }
            }

            for(int i = 0; i < removes.Count; ++i) {
                weakRefCache.Remove(removes[i]);
            }
        }
    }
}
