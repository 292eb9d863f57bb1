/*
 * Packs a BitArray of up to 64 bits into an int or long through a shared two-int buffer, and
 * writes an int's four bytes in host byte order.
 */
using System;
using System.Collections;

namespace SynoRel
{
    public static class BitArrayExtension
    {

        /// <summary>
        /// Two ints hold the 64 bits getLong can return; getInt reads only the first.
        /// </summary>
        static readonly int[] array = new int[2];

        public static int getInt(this BitArray bitArray)
        {
            if (bitArray.Length > 32)
            {
                throw new ArgumentException("Argument length shall be at most 32 bits.");
            }

            // CopyTo writes only as many ints as the bits need, so clearing drops bits left by an
            // earlier call; bit 0 lands lowest, e.g. [true,false,true] gives 5.
            Array.Clear(array, 0, array.Length);
            bitArray.CopyTo(array, 0);

            return array[0];
        }

        public static long getLong(this BitArray bitArray)
        {
            if (bitArray.Length > 64)
            {
                throw new ArgumentException("Argument length shall be at most 64 bits.");
            }

           
            Array.Clear(array, 0, array.Length);
            bitArray.CopyTo(array, 0);

            // The uint casts stop sign extension: a low word of -1 becomes 4294967295 instead of
            // eating into the high word.
            return (uint)array[0] + ((long)(uint)array[1] << 32);
        }

        public static void toBytes(this int intValue, ref byte[] bytes, int offset)
        {
            // Least significant byte first on little-endian hosts, e.g. 0x01020304 becomes 04 03
            // 02 01; most significant first otherwise.
            if (BitConverter.IsLittleEndian)
            {
                bytes[offset + 3] = (byte)(intValue >> 24);
                bytes[offset + 2] = (byte)(intValue >> 16);
                bytes[offset + 1] = (byte)(intValue >> 8);
                bytes[offset + 0] = (byte)(intValue);
            }
            else
            {
                bytes[offset + 0] = (byte)(intValue >> 24);
                bytes[offset + 1] = (byte)(intValue >> 16);
                bytes[offset + 2] = (byte)(intValue >> 8);
                bytes[offset + 3] = (byte)(intValue);
            }
        }
    }
}
