/*
 * Extension methods form an operator library over observable sequences and maps. Most operators
 * only construct a derived view object around the source (concatenation, mapping, sorting,
 * filtering, grouping, reducing, paging, taking or padding), and the behaviour lives in those
 * classes. The UI helpers copy map entries into a flat string-keyed map under a "namespace."
 * prefix, and attachSubMap also keeps the copy in sync and returns an undo procedure. toKeyedSet
 * and onAnyChange connect Seq events to callbacks and hand the registrations back to the caller.
 * resolvePrefix and attachSubMap share one static StringBuilder, so each call overwrites its
 * contents.
 */
using SynoRel.concurrent;
using SynoRel.datastructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SynoRel.observable {
    public static class Observable {

        /// <summary>
        /// Wraps a in a one-element MutableSingleSeq and concatenates it in front of sa. append
        /// does the same at the end.
        /// </summary>
        public static Seq<A> prepend<A>(this Seq<A> sa, A a) {
            return join(new MutableSingleSeq<A>(a), sa);
        }

        public static Seq<A> append<A>(this Seq<A> sa, A a) {
            return join(sa, new MutableSingleSeq<A>(a));
        }

        public static Seq<A> join<A>(this Seq<A> sa, Seq<A> sb) {
            return join<A, A, A>(sa, sb);
        }

        /// <summary>
        /// Lets sequences of different element types combine into a sequence of their common
        /// supertype I. The single-type join passes A for all three type arguments.
        /// </summary>
        public static Seq<I> join<I, A, B>(this Seq<A> sa, Seq<B> sb)
            where A : I
            where B : I {
            return new ConcatedSeq<I, A, B>(sa, sb);
        }

        public static Seq<I> join<I, A, B, C, D, E, F>(this Seq<A> sa, Seq<B> sb, Seq<C> sc, Seq<D> sd, Seq<E> se, Seq<F> sf)
            where I : class
            where A : class, I
            where B : class, I
            where C : class, I
            where D : class, I
            where E : class, I
            where F : class, I {
            return new ConcatedSeq<I, A, B, C, D, E, F>(sa, sb, sc, sd, se, sf);
        }

#region "As operators"
        public static Seq<B> map<A, B>(this Seq<A> s, Function<A, B> mapFn) {
            // The index is ignored, so map and mapWithIndex both produce the same MappedSeq view.
            var idxMapFn = new Function<int, A, B>((idx, a) => { return mapFn(a); });
            return s.mapWithIndex(idxMapFn);
        }

        public static Seq<B> mapWithIndex<A, B>(this Seq<A> s, Function<int, A, B> idxMapFn) {
            return new MappedSeq<A, B>(s, idxMapFn);
        }

        public static Seq<V> sortBy<SK, V>(this Seq<V> s, Function<V, SK> sortKey, bool ascending = true)
            where SK : IComparable<SK> {
            return new SortedSeq<SK, V>(s, sortKey, ascending);
        }

        /// <summary>
        /// Same view as the overload above, but ordering comes from the given comparer instead of
        /// the ascending flag.
        /// </summary>
        public static Seq<V> sortBy<SK, V>(this Seq<V> s, Function<V, SK> sortKey, IComparer<SK> comparer)
            where SK : IComparable<SK> {
            return new SortedSeq<SK, V>(s, sortKey, comparer);
        }

        /// <summary>
        /// The two keys are combined into one ComparablePair per element, which serves as the
        /// single sort key. The ascending flag applies to that combined key.
        /// </summary>
        public static Seq<V> sortBy<A, B, V>(this Seq<V> s,
            Function<V, A> primarySortKey, Function<V, B> secondarySortKey, bool ascending = true)
            where A : IComparable<A>
            where B : IComparable<B> {
            return new SortedSeq<ComparablePair<A, B>, V>(s,
                    val => new ComparablePair<A, B>(primarySortKey(val), secondarySortKey(val)),
                    ascending);
        }

        public static Seq<V> sortBy<A, B, C, V>(this Seq<V> s,
            Function<V, A> primarySortKey, Function<V, B> secondarySortKey, Function<V, C> tertiarySortKey,
            bool ascending = true)
            where A : IComparable<A>
            where B : IComparable<B>
            where C : IComparable<C> {
            // Three keys nest as ((primary, secondary), tertiary), so the SortedSeq still sees one
            // key type.
            return new SortedSeq<ComparablePair<ComparablePair<A, B>, C>, V>(s,
                    val => new ComparablePair<ComparablePair<A, B>, C>(
                                    new ComparablePair<A, B>(primarySortKey(val), secondarySortKey(val)),
                                    tertiarySortKey(val)),
                    ascending);
        }

        public static Seq<V> filterBy<V>(this Seq<V> s, Function<V, bool> filter) {
            return new FilteredSeq<V>(s, filter);
        }

        public static Map<K, Seq<V>> groupBy<K, V>(this Seq<V> s, Function<V, K> selector, IEnumerable<K> initialGroups) {
            // The Group is always created with no inner transform and with persistent groups
            // turned on.
            var map = new Group<K, V>(s, selector, null, true);
            foreach (var key in initialGroups) {
                // The indexer result is discarded. The loop is there only for the effect that
                // reading each initial key has on the persistent Group.
                Seq<V> seq = map[key];
            }
            return map;
        }

        public static Map<K, Seq<V>> groupBy<K, V>(this Seq<V> s, Function<V, K> selector,
            Function<Seq<V>, Seq<V>> innerTransform = null, bool persistantGroups = false)
            where V : class {
            return new Group<K, V>(s, selector, innerTransform, persistantGroups);
        }

        public static SingleSeq<A> reduce<A>(this Seq<A> s, Function<A, A, A> fn) {
            return new ReducedSeq<A>(s, fn);
        }

        /// <summary>
        /// Merges a sequence of sequences into one MergedSeq view.
        /// </summary>
        public static Seq<V> fuzzyFlatten<V>(this Seq<Seq<V>> s) {
            return new MergedSeq<V>(s);
        }

        /// <summary>
        /// Builds a Paging view of size items per page, starting on the first page.
        /// </summary>
        public static Paging<V> paged<V>(this Seq<V> s, int size, bool strictSizing = false) {
            return new Paging<V>(s, size, strictSizing);
        }

        public static SingleSeq<V> takeFirst<V>(this Seq<V> s, bool strictSizing = false) {
            return new TakeFirst<V>(s, strictSizing);
        }

        public static Seq<V> takeLeft<V>(this Seq<V> s, int size, bool strictSizing = false) {
            return new TakeLeft<V>(s, size, strictSizing);
        }

        public static Seq<V> takeRight<V>(this Seq<V> s, int size, bool strictSizing = false) {
            return new TakeRight<V>(s, size, strictSizing);
        }

        public static Map<K, V> indexBy<K, V>(this Seq<V> s, Function<V, K> indexFn) {
            return new IndexedSeqImpl<K, V>(s, indexFn);
        }

        /// <summary>
        /// Pads to padToCount items using elements made by createPaddingFn. The single-type
        /// overloads pass A for every type argument.
        /// </summary>
        public static Seq<A> padLeft<A>(this Seq<A> s, Function<A> createPaddingFn, int padToCount) {
            return s.padLeft<A, A, A>(createPaddingFn, padToCount);
        }

        public static Seq<A> padRight<A>(this Seq<A> s, Function<A> createPaddingFn, int padToCount) {
            return s.padRight<A, A, A>(createPaddingFn, padToCount);
        }

        public static Seq<I> padLeft<I, A, B>(this Seq<A> s, Function<B> createPaddingFn, int padToCount)
            where A : I
            where B : I {
            return new PaddedSeq<I, A, B>(s, createPaddingFn, padToCount, true);
        }

        public static Seq<I> padRight<I, A, B>(this Seq<A> s, Function<B> createPaddingFn, int padToCount)
            where A : I
            where B : I {
            return new PaddedSeq<I, A, B>(s, createPaddingFn, padToCount, false);
        }

        /// <summary>
        /// Being an iterator block, nothing runs until enumeration starts, and every enumeration
        /// reads s.itor afresh.
        /// </summary>
        public static IEnumerable<V> asEnumerable<V>(this IEnumerableCV<V> s) {
            var etor = s.itor;
            while (etor.moveNext()) {
                yield return etor.current;
            }
        }

        #endregion As operators

#region "UI stuff"

        public static Seq<Map<string, object>> toUISeq<T>(this Seq<T> s)
            where T : Map<string, object> {
            // Upcasts each element through a mapped view, so a Seq of any map subtype appears as
            // Seq<Map<string, object>>.
            return s.map(se => (Map<string, object>)se);
        }

        public static void attachSeq<T>(this MutableMap<string, object> self, string listPropertyName, Seq<T> seq)
            where T : Map<string, object> {
            self[listPropertyName] = seq.toUISeq();
        }

        public static void attachSeq<T>(this MutableMap<string, object> self, string listPropertyName, Seq<T> seq,
            string namespaces)
           where T : Map<string, object> {
            // With namespaces "ui" and listPropertyName "items", the sequence is stored under
            // "ui.items".
            self.attachSeq(Observable.resolvePrefix(namespaces) + listPropertyName, seq);
        }

        private static StringBuilder stringBuilder = new StringBuilder();
        private static int registrationCount = 0;

        /// <summary>
        /// Copies subMap's entries into map under the prefix, subscribes to subMap's changes,
        /// stores the registration in map under a "_reg" key, and returns a procedure that undoes
        /// all of it.
        /// </summary>
        public static Procedure attachSubMap(this MutableMap<string, object> map, Map<string, object> subMap, string namespaces = null) {
            // Here a null or empty namespaces means no prefix at all, whereas resolvePrefix alone
            // would still produce ".".
            string prefix = string.IsNullOrEmpty(namespaces) ? string.Empty : resolvePrefix(namespaces);
            Procedure<string, object> onAdd = (key, value) => { map.upsert(prefix + key, value); };
            Procedure<string, object> onRemove = (key, value) => { if (map.containsKey(prefix + key)) { map.remove(prefix + key); } };
            Procedure<string, object, object> onUpdate = (key, value, oldValue) => { map.upsert(prefix + key, value); };

            // One buffer is reused: it holds the prefix, and each pass truncates back to prefixLen
            // before appending the key. resolvePrefix has already been turned into a string, so
            // resetting the shared builder here does not affect prefix.
            stringBuilder.Length = 0;
            stringBuilder.Append(prefix);
            int prefixLen = prefix.Length;
            foreach (var kv in subMap) {
                stringBuilder.Length = prefixLen;
                map.upsert(stringBuilder.Append(kv.Key).ToString(), kv.Value);
            }

            Registration regGroup = subMap.register(onAdd, onRemove, onUpdate);
            // registrationCount is static and grows on every call, so keys run _reg0, _reg1 and so
            // on across all maps.
            string regKey = "_reg" + registrationCount++;
            map[regKey] = regGroup;
            Procedure unregister = null;

            // The registration is dropped first, so no event can re-add keys. Then the _reg key
            // and every prefixed key that subMap holds at call time are removed.
            unregister = () => {
                regGroup.unregister();
                map.remove(regKey);
                foreach (var kv in subMap) {
                    string fullName = prefix + kv.Key;
                    if (map.containsKey(fullName)) {
                        map.remove(fullName);
                    }
                }
            };

            return unregister;
        }

        private static string resolvePrefix(string namespaces) {
            // For "a.b" this returns "a.b.".
            stringBuilder.Length = 0;
            stringBuilder.Append(namespaces);
            stringBuilder.Append(".");
            return stringBuilder.ToString();
        }

        public static void embedMap(this MutableMap<string, object> map, Map<string, object> embed, string namespaces) {
            string prefix = resolvePrefix(namespaces);
            foreach (var kv in embed) {
                map.upsert(prefix + kv.Key, kv.Value);
            }
        }

        public static void embedProperty(this MutableMap<string, object> map, string key, object value, string namespaces) {
            string prefix = resolvePrefix(namespaces);
            map.upsert(prefix + key, value);
        }

#endregion UI stuff

        public static Map<string, V> mergeWithNamespace<V>(this Map<string, V> m1, string ns, Map<string, V> m2)
            where V : class {
            // ns is used verbatim, without a dot. For ns "x." and key "y" the merged key is "x.y",
            // and the inverse strips the first ns.Length characters to get "y" back.
            int nsLength = ns.Length;
            var newM2 = m2.mapKey(k => ns + k, nsK => nsK.Substring(nsLength));
            return new MergedMap<string, V>(m1, newM2);
        }

        public static Map<K2, V> mapKey<K, K2, V>(this Map<K, V> m, Function<K, K2> fn, Function<K2, K> invFn) {
            return new KeyMappedMap<K, K2, V>(m, fn, invFn);
        }

        public static Map<K, V2> mapValue<K, V, V2>(this Map<K, V> m, Function<V, V2> mapFn) {
            return new ValueMappedMap<K, V, V2>(m, mapFn);
        }

        public static Map<K, V> fallbackTo<K, V>(this Map<K, V> m, Map<K, V> parent)
            where V : class {
            return new MapWithFallback<K, V>(m, parent);
        }

        /// <summary>
        /// The set starts from the current contents and follows add, remove and update events
        /// afterwards. The three registrations are appended to the caller's list, and the caller
        /// must unregister them to stop syncing.
        /// </summary>
        public static KeyedSet<K, V> toKeyedSet<K, V>(this Seq<V> seq, Func<V, K> keyFn, List<Registration> registrations) {
            KeyedSet<K, V> set = new KeyedSet<K, V>(seq.asEnumerable(), keyFn);
            registrations.Add(seq.onAdded.register((idx, val) => { set.upsert(val); }));
            // Removal is skipped when the element's key is no longer present in the set.
            registrations.Add(seq.onRemoved.register((idx, val) => { if (set.containsKey(keyFn(val))) set.remove(val); }));
            registrations.Add(seq.onUpdated.register((idx, val, oldVal) => {
                var prevKey = keyFn(oldVal);
                var key = keyFn(val);
                // When an update changes the key, the old key is removed and the value added
                // again. Otherwise the value is updated in place.
                if (!prevKey.Equals(key)) {
                    set.remove(prevKey);
                    set.add(val);
                } else {
                    set.update(val);
                }
            }));
            return set;
        }

        public static void forEach<V>(this Seq<V> sequence, Action<V> action) {
            if (sequence != null) {
                // A null sequence is a no-op. count is read once, so the loop covers only the
                // items present when it starts.
                var count = sequence.count;
                for (int i = 0; i < count; ++i) {
                    action(sequence[i]);
                }
            }
        }

        public static void forEachIdx<V>(this Seq<V> sequence, Action<int, V> action) {
            if (sequence != null) {
                var count = sequence.count;
                for (int i = 0; i < count; ++i) {
                    action(i, sequence[i]);
                }
            }
        }

        public static Registration onAnyChange<A, B>(this BulkChangeEvents<A, B> col, Action act) {
            // The same act runs for an add, a remove or an update, and every event argument is
            // ignored.
            return col.register((a, b) => act(), (a, b) => act(), (a, b, c) => act());
        }
    }
}
