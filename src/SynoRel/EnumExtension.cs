/*
 * Turns the untyped Enum.GetValues array into a T[] in the same order; the unboxing cast throws
 * InvalidCastException unless T fits, e.g. the enum type itself.
 */
using System;

namespace SynoRel
{
    public static class EnumExtension
    {

        public static T[] getValuesAs<T>(Type enumType)
        {
            Array valueArray = Enum.GetValues(enumType)
                               ;
            var array = new T[valueArray.Length];
            for (int i = 0; i < valueArray.Length; i++)
            {
                array[i] = (T)valueArray.GetValue(i);
            }

            return array;
        }
    }
}
