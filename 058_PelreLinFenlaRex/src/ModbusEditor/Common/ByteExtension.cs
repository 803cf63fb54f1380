/*
 * Returns a new array in which each adjacent byte pair is swapped, leaving the input unchanged.
 */
using System;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public static class ByteExtension
    {
        public static byte[] ByteArraySwap(this byte[] input)
        {
            if (null == input)
                throw new ArgumentNullException("input");
            if (input.Length % 2 != 0)
                throw new FormatException("Array size is invalid");

            var buffer = new byte[input.Length];
            // For example, {1,2,3,4} becomes {2,1,4,3}. The even-length check above keeps i + 1 in
            // range.
            for (int i = 0; i < input.Length; i = i + 2)
            {
                buffer[i] = input[i + 1];
                buffer[i + 1] = input[i];
            }

            return buffer;
        }
    }
}
