// Written for this build: the PROFINET IO plug-in's comparison of scanned values.
namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    internal static class ScanData
    {
        /// <summary>True when both are null or hold the same bytes.</summary>
        internal static bool IsEqual(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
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
