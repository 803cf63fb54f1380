// Stand-in of the host (IDE core) type LongPath: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Path operations for long paths (plain System.IO.Path in the stand-in). (Members are added as parts need them.)</summary>
    public static class LongPath
    {
        /// <summary>Throws an ArgumentException when the path holds a character that no path may hold.</summary>
        public static void CheckForInvalidPathChars(string stPath)
        {
            if (stPath == null)
                throw new System.ArgumentNullException(nameof(stPath));
            if (stPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                throw new System.ArgumentException("Illegal characters in path.", nameof(stPath));
        }

        public static bool IsPathRooted(string stPath)
        {
            return Path.IsPathRooted(stPath);
        }

        public static string Combine(string stPath1, string stPath2)
        {
            return Path.Combine(stPath1, stPath2);
        }

        public static string GetDirectoryName(string stPath)
        {
            return Path.GetDirectoryName(stPath);
        }

        public static string GetFileName(string stPath)
        {
            return Path.GetFileName(stPath);
        }

        public static string GetFileNameWithoutExtension(string stPath)
        {
            return Path.GetFileNameWithoutExtension(stPath);
        }
    }
}
