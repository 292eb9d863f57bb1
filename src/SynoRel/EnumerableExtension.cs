/*
 * Lazy pairing and zipping, min/max selection, index search, null-tolerant iteration and
 * projection over IEnumerable. zipWithIndex and both zipWith overloads are iterators, so they run
 * only while the caller enumerates; the other helpers walk the sequence at once. firstIndexOf
 * reuses the key-selector indexOf by treating the predicate's result as the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoRel.datastructure;
namespace SynoRel
{
    public static class EnumerableExtension
    {

        /// <summary>
        /// Indices start at 0 and rise per yielded element, e.g. "a","b" gives (0,"a"), (1,"b").
        /// </summary>
        public static IEnumerable<Pair<int, V>> zipWithIndex<V>(this IEnumerable<V> e)
        {
            int idx = 0;
            foreach (V v in e)
            {
                yield return new Pair<int, V>(idx++, v);
            }
        }

        /// <summary>
        /// selectFn runs once per element, and only as the result is enumerated.
        /// </summary>
        public static IEnumerable<Pair<A, B>> zipWith<A, B>(this IEnumerable<A> e, Func<A, B> selectFn)
        {
            IEnumerator<A> itor = e.GetEnumerator();
            while (itor.MoveNext())
            {
                yield return new Pair<A, B>(itor.Current, selectFn(itor.Current));
            }
        }

        public static IEnumerable<C> zipWith<A, B, C>(this IEnumerable<A> ea, IEnumerable<B> eb, Func<A, B, C> zipFn)
        {
            IEnumerator<A> aItor = ea.GetEnumerator();
            IEnumerator<B> bItor = eb.GetEnumerator();
            // Stops at the end of the shorter sequence; a is advanced first, so when b runs out
            // one extra element of a has been consumed.
            while (aItor.MoveNext() && bItor.MoveNext())
            {
                yield return zipFn(aItor.Current, bItor.Current);
            }

        }
        /// <summary>
        /// DefaultIfEmpty makes an empty input return default(TResult), e.g. 0 for int, instead of
        /// Max throwing InvalidOperationException; minOrDefault works the same way.
        /// </summary>
        public static TResult maxOrDefault<T, TResult>(this IEnumerable<T> sequence, Func<T, TResult> selector)
        {

            return sequence.Select(selector).DefaultIfEmpty().Max();
        }
        public static TResult minOrDefault<T, TResult>(this IEnumerable<T> sequence, Func<T, TResult> selector)
        {
            return sequence.Select(selector).DefaultIfEmpty().Min();
        }
        public static T firstMinElement<T, TCompare>(this IEnumerable<T> sequence, Func<T, TCompare> selector) where TCompare : IComparable
        {
            return firstMinMaxElement(sequence, selector, true);
        }
        public static T firstMaxElement<T, TCompare>(this IEnumerable<T> sequence, Func<T, TCompare> selector) where TCompare : IComparable
        {
            return firstMinMaxElement(sequence, selector, false);
        }

        private static T firstMinMaxElement<T, TCompare>(this IEnumerable<T> sequence, Func<T, TCompare> selector, bool min) where TCompare : IComparable
        {
            // Count, First and the loop each enumerate the sequence, so a lazy source is evaluated
            // up to three times; an empty one returns default(T).
            if (sequence.Count() == 0)
            {
                return default(T);
            }
            T e = sequence.First();
            TCompare eval = selector(e);
            foreach (T o in sequence)
            {
                TCompare oeval = selector(o);
                // Only a strictly better key replaces the current pick, so ties keep the earliest
                // element, e.g. keys 3,1,1 with min give the element at index 1.
                if ((min && oeval.CompareTo(eval) < 0) || (!min && oeval.CompareTo(eval) > 0))
                {
                    e = o;
                    eval = oeval;
                }
            }
            return e;
        }

        /* Returns the first index where predicate holds. If none, returns -1 */
        public static int firstIndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
        {
            // Binds to the key-selector indexOf with K = bool: the predicate acts as key selector
            // and true is the key sought, so the first element whose predicate yields true wins.
            return enumerable.indexOf(true, predicate);
        }

        /* Returns the first index where element corresponds to key, based on a comparer of type key. */
        public static int indexOf<T, K>(this IEnumerable<T> enumerable, K element, Func<T, K> keySelector, IEqualityComparer<K> comparer = null)
        {
            int idx = 0;
            comparer = comparer ?? EqualityComparer<K>.Default;
            foreach (T t in enumerable)
            {
                if (comparer.Equals(keySelector(t), element))
                {
                    return idx;
                }
                idx++;
            }
            // Also reached for an empty sequence.
            return -1;
        }
        public static int indexOf<T>(this IEnumerable<T> enumerable, T element, IEqualityComparer<T> comparer = null)
        {
            // The identity selector compares elements directly.
            return enumerable.indexOf(element, (x) => x, comparer);
        }


        /// <summary> Apply an action closure to each element of a IEnumerable; does nothing if the sequence is null.
        /// If a whole transformation closure is required, map might provide a better interface.
        /// </summary>
        public static void forEach<V>(this IEnumerable<V> sequence, Action<V> action)
        {
            if (sequence != null)
            {
                foreach (V v in sequence)
                {
                    action(v);
                }
            }
        }

        /// <summary> Apply an action closure to each element of a IEnumerable together with its index;
        /// does nothing if the sequence is null.
        /// </summary>
        /// <param name="sequence">Sequence.</param>
        /// <param name="action">Action.</param>
        public static void forEachIdx<V>(this IEnumerable<V> sequence, Action<int,V> action)
        {
            if (sequence != null)
            {
                int idx = 0;
                foreach (V v in sequence)
                {
                    action(idx, v);
                    idx++;
                }
            }
        }

        /// <summary>
        /// HashSet.Add ignores values already present, so duplicates in values change nothing.
        /// </summary>
        public static void addRange<T>(this HashSet<T> set, IEnumerable<T> values)
        {
            foreach (T t in values)
            {
                set.Add(t);
            }
        }

        /// <summary>
        /// Eager, unlike Select: selectFn runs for every element before the list is returned.
        /// </summary>
        public static List<B> toList<A, B>(this IEnumerable<A> enumerable, Func<A, B> selectFn)
        {
            List<B> list = new List<B>();
            foreach (A a in enumerable)
            {
                list.Add(selectFn(a));
            }
            return list;
        }
    }
}
