/*
 * Copies a source collection into an existing array from index 0, overwriting rather than
 * appending.
 */
using System.Collections.Generic;

namespace SynoRel
{
    public static class ArrayExtension
    {
        /// <summary>
        /// The target must be at least as long as the source or the copy throws
        /// IndexOutOfRangeException; later elements keep their values.
        /// </summary>
        public static void addRange<T>(this T[] arr, T[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                arr[i] = list[i];
            }
        }

        public static void addRange<T>(this T[] arr, List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                arr[i] = list[i];
            }
        }

        public static void addRange<T>(this T[] arr, IEnumerable<T> ie)
        {
            int index = 0;
            foreach (T t in ie)
            {
                arr[index] = t;
                index++;
            }
        }
    }
}
