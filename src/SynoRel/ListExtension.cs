/*
 * Index-based helpers for IList and List: removal from the end, a null-or-empty test, min/max by
 * key, trimming trailing empty strings, and loop, test and projection helpers taking predicate and
 * mapping delegates. Loops re-read Count on every pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SynoRel.concurrent;
namespace SynoRel
{
    public static class ListExtension
    {

        public static T removeLast<T>(this IList<T> list)
        {
            // An empty list gives index -1, so the read throws.
            int index = list.Count - 1;
            T last = list[index];
            list.RemoveAt(index);
            return last;
        }

        public static bool isNullOrEmpty<T>(this IList<T> list)
        {

            return list == null || list.Count == 0;
        }


        public static T minElement<T, TCompare>(this IList<T> list, Func<T, TCompare> selector) where TCompare : IComparable
        {
            return minMaxElement(list, selector, true);
        }

        public static T maxElement<T, TCompare>(this IList<T> list, Func<T, TCompare> selector) where TCompare : IComparable
        {
            return minMaxElement(list, selector, false);
        }

        /// <summary>
        /// Element 0 is compared with itself harmlessly. Only strictly better keys replace the
        /// pick, so ties keep the lowest index, and an empty list returns default(T).
        /// </summary>
        private static T minMaxElement<T, TCompare>(this IList<T> list, Func<T, TCompare> selector, bool min) where TCompare : IComparable
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            T e = list[0];
            TCompare eval = selector(e);
            for (int i = 0; i < list.Count; i++)
            {
                TCompare oeval = selector(list[i]);
                if ((min && oeval.CompareTo(eval) < 0) || (!min && oeval.CompareTo(eval) > 0))
                {
                    e = list[i];
                    eval = oeval;
                }
            }
            return e;
        }

        public static void trimRight(this List<string> list)
        {
            // Counts empty strings back from the end, then drops them in one RemoveRange, e.g.
            // ["a","","b","",""] becomes ["a","","b"].
            int lastIndex = list.Count;
            int removeCount = 0;
            // The guard stops at the front, so a list of only empty strings is cleared.
            while (lastIndex > removeCount)
            {
                string val = list[lastIndex - removeCount - 1];
                // A null entry does not equal string.Empty, so it stops the trim like any
                // non-empty string.
                if (val == string.Empty || val == string.Empty)
                {
                    removeCount++;
                }
                else
                {
                    break;
                }
            }
            list.RemoveRange(lastIndex - removeCount, removeCount);
        }

        /// <summary>
        /// Each call returns a new list, so adding to one result never affects another.
        /// </summary>
        public static List<T> empty<T>()
        {
            return new List<T>();
        }

        /// <summary> Apply an action closure to each element of a IList using an indexed loop;
        /// does nothing if the list is null.
        /// </summary>
        /// <param name="sequence">Sequence.</param>
        /// <param name="action">Action.</param>
        public static void forLoop<V>(this IList<V> sequence, Action<V> action)
        {
            if (sequence != null)
            {
                // Count is read each pass, so items the action appends are visited too.
                for (int i = 0; i < sequence.Count; i++)
                {
                    action(sequence[i]);
                }
            }
        }

        public static void forLoopWhere<V>(this IList<V> sequence, Function<V, bool> predicate, Action<V> action)
        {
            if (sequence != null)
            {
                for (int i = 0; i < sequence.Count; i++)
                {
                    if (predicate(sequence[i]))
                    {
                        action(sequence[i]);
                    }

                }
            }
        }

        /// <summary>
        /// Unlike forLoop, a null list is not handled here; reading Count on it throws
        /// NullReferenceException.
        /// </summary>
        public static bool any<V>(this IList<V> sequence, Function<V, bool> predicate)
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                if (predicate(sequence[i]))
                {
                    return true;
                }
            }
            return false;
        }



        public static List<B> map<A, B>(this IList<A> sequence, Function<A, B> mapFn)
        {
            // Capacity is set to the source count, so the result never regrows while filling.
            List<B> result = new List<B>(sequence.Count);
            for (int i = 0; i < sequence.Count; i++)
            {
                result.Add(mapFn(sequence[i]));
            }
            return result;
        }

        /// <summary>
        /// mapFn gets the position before the element, e.g. ["x","y"] calls mapFn(0,"x") then
        /// mapFn(1,"y").
        /// </summary>
        public static List<B> mapWithIndex<A, B>(this IList<A> sequence, Function<int, A, B> mapFn)
        {
            List<B> result = new List<B>(sequence.Count);
            for (int i = 0; i < sequence.Count; i++)
            {
                result.Add(mapFn(i, sequence[i]));
            }
            return result;
        }
    }
}
