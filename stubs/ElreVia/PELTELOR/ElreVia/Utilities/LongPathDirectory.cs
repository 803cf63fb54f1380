// Stand-in of the host (IDE core) type LongPathDirectory: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Directory operations for long paths (plain System.IO.Directory in the stand-in). A null search pattern means all entries. (Members are added as parts need them.)</summary>
    public static class LongPathDirectory
    {
        public static bool Exists(string stPath)
        {
            return Directory.Exists(stPath);
        }

        public static DirectoryInfo CreateDirectory(string stPath)
        {
            return Directory.CreateDirectory(stPath);
        }

        public static string[] GetFiles(string stPath, string stSearchPattern)
        {
            return Directory.GetFiles(stPath, stSearchPattern ?? "*");
        }

        public static IEnumerable<string> EnumerateFiles(string stPath, string stSearchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(stPath, stSearchPattern ?? "*", searchOption);
        }

        public static IEnumerable<string> EnumerateDirectories(string stPath, string stSearchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateDirectories(stPath, stSearchPattern ?? "*", searchOption);
        }

        public static IEnumerable<string> EnumerateFileSystemEntries(string stPath, string stSearchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFileSystemEntries(stPath, stSearchPattern ?? "*", searchOption);
        }

        /// <summary>
        /// Deletes the folder (with bRecursive its whole tree). bIgnoreReadOnly makes read-only files writable first,
        /// bIgnoreErrors swallows failures, bKeepRootDir removes only the folder's contents.
        /// </summary>
        public static void Delete(string stPath, bool bRecursive, bool bIgnoreReadOnly, bool bIgnoreErrors, bool bKeepRootDir)
        {
            try
            {
                if (!Directory.Exists(stPath))
                    return;
                if (bIgnoreReadOnly)
                {
                    foreach (string stFile in Directory.GetFiles(stPath, "*", SearchOption.AllDirectories))
                        File.SetAttributes(stFile, FileAttributes.Normal);
                }
                if (!bKeepRootDir)
                {
                    Directory.Delete(stPath, bRecursive);
                    return;
                }
                foreach (string stFile in Directory.GetFiles(stPath))
                    File.Delete(stFile);
                foreach (string stDir in Directory.GetDirectories(stPath))
                    Directory.Delete(stDir, bRecursive);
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
