/*
 * Lookup with a default, create-on-first-use grouping, reverse value lookup and two-level
 * flattening for Dictionary. The grouping helpers allocate the inner List or HashSet the first
 * time a key is seen.
 */
using System;
using System.Collections.Generic;


namespace SynoRel
{
    public static class DictionaryExtension
    {

        /// <summary>
        /// The factory runs only on a miss, so a costly default is built just when needed.
        /// </summary>
        public static V getOrElse<K, V>(this Dictionary<K, V> dict, K key, Func<V> defaultValue)
        {
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            return defaultValue();
        }

        public static V getOrElse<K, V>(this Dictionary<K, V> dict, K key, V defaultValue)
        {
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            return defaultValue;
        }

        public static void listAppend<K, V>(this Dictionary<K, List<V>> dict, K key, V value)
        {
            List<V> list;
            if (!dict.TryGetValue(key, out list))
            {
                list = new List<V>();
                dict[key] = list;
            }
            list.Add(value);
        }


        /// <summary>
        /// The HashSet absorbs a repeated value for the same key, whereas listAppend keeps
        /// duplicates.
        /// </summary>
        public static void setInsert<K, V>(this Dictionary<K, HashSet<V>> dict, K key, V value)
        {
            HashSet<V> set;
            if (!dict.TryGetValue(key, out set))
            {
                set = new HashSet<V>();
                dict[key] = set;
            }
            set.Add(value);
        }

        /// <summary>
        /// A linear scan in dictionary enumeration order. It returns the first matching key, or
        /// default(K) and false when no value equals the one given.
        /// </summary>
        public static bool keyOf<K, V>(this Dictionary<K, V> dict, V value, out K key)
        {
            foreach (KeyValuePair<K, V> kvp in dict)
            {
                if (kvp.Value.Equals(value))
                {
                    key = kvp.Key;
                    return true;
                }
            }
            key = default(K);
            return false;
        }

        public static List<V> flattenValues<K1, K2, V>(this Dictionary<K1, Dictionary<K2, V>> dict)
        {
            List<V> list = new List<V>();
            dict.flattenValuesNonAlloc(list);
            return list;
        }

        public static void flattenValuesNonAlloc<K1, K2, V>(this Dictionary<K1, Dictionary<K2, V>> dict, List<V> list)
        {
            // A non-empty buffer is logged as an error and cleared, so the result holds only this
            // dictionary's values, outer then inner in enumeration order.
            if (list.Count > 0)
            {
                LogUtil.logError("Error: Expected empty collection buffer");
                list.Clear();
            }

            foreach (KeyValuePair<K1, Dictionary<K2, V>> kvp1 in dict)
            {
                foreach (KeyValuePair<K2, V> kvp2 in kvp1.Value)
                {
                    list.Add(kvp2.Value);
                }
            }
        }
    }
}
