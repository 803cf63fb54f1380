/*
 * Copies length elements starting at offset into a new array; Array.Copy throws when that range
 * runs past the source.
 */
namespace PelreLin.FenlaRex.Commission
{
    public static class ArrayExtensions
    {
        public static T[] SubArray<T>(this T[] array, int offset, int length)
        {
            T[] ret = new T[length];
            System.Array.Copy(array, offset, ret, 0, length);
            return ret;
        }
    }
}
