// Stand-in of the host (IDE core) type ArrayHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers for arrays.</summary>
    public static class ArrayHelper
    {
        /// <summary>Whether both arrays are null, or hold the same bytes.</summary>
        public static bool Equals(byte[] a, byte[] b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
