/*
 * Joins sequences into text through String.Join, with ", " as the default separator, and offers
 * first-occurrence replacement and occurrence counting. joinIList and joinString turn elements
 * into strings and then all pass through join.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SynoRel
{
    public static class StringExtensionMethods
    {
        //because IList does not extends IList<string>.. 
        public static String joinIList(this IList list, String seperator = ", ")
        {

            String[] break_lines = new String[list.Count];
            int node = 0;
            foreach (Object o in list)
            {
                break_lines[node++] = o.ToString();
            }
            return break_lines.join(seperator);
        }
        public static string joinString<T>(this IEnumerable<T> list, string seperator = ", ")
        {
            return list.joinString((str) => str.ToString(), seperator);
        }
        public static string joinString<T>(this IEnumerable<T> list, Func<T, string> toString, string seperator = ", ")
        {
            return list.Select(toString).join(seperator);
        }
        public static string join(this IEnumerable<String> list, String seperator = ", ")
        {
            return String.Join(seperator, list.ToArray());
        }
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            // Only the first match is replaced, e.g. "a-b-c" with "-" and "+" gives "a+b-c"; no
            // match returns text unchanged.
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static int ContainsCount(this string text, string search)
        {
            // Counts non-overlapping matches from the length lost by removing them, e.g. "abab"
            // with "ab": (4 - 0) / 2 = 2, and "aaa" with "aa": (3 - 1) / 2 = 1.
            return (text.Length - text.Replace(search, string.Empty).Length) / search.Length;
        }

        public static string join(string separator, params string[] strings)
        {
            return string.Join(separator, strings);
        }
    }
}
