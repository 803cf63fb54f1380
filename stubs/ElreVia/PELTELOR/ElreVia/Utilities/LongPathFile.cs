// Stand-in of the host (IDE core) type LongPathFile: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>File operations for long paths (plain System.IO.File in the stand-in). (Members are added as parts need them.)</summary>
    public static class LongPathFile
    {
        public static bool Exists(string stPath)
        {
            return File.Exists(stPath);
        }

        public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share)
        {
            return new AuthFileStream(stPath, mode, access, share);
        }

        public static FileAttributes GetAttributes(string stPath)
        {
            return File.GetAttributes(stPath);
        }

        public static void SetAttributes(string stPath, FileAttributes attributes)
        {
            File.SetAttributes(stPath, attributes);
        }

        /// <summary>Deletes the file; with bIgnoreReadOnly a read-only file is made writable first, with bIgnoreErrors a failure is swallowed.</summary>
        public static void Delete(string stPath, bool bIgnoreReadOnly, bool bIgnoreErrors)
        {
            try
            {
                if (bIgnoreReadOnly && File.Exists(stPath))
                    File.SetAttributes(stPath, File.GetAttributes(stPath) & ~FileAttributes.ReadOnly);
                File.Delete(stPath);
            }
            catch (IOException) when (bIgnoreErrors)
            {
            }
            catch (System.UnauthorizedAccessException) when (bIgnoreErrors)
            {
            }
        }
    }
}
