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

        /// <summary>Creates the directory; without bCreateParents its parent must exist; with bFailIfExists an existing directory is an error.</summary>
        public static DirectoryInfo CreateDirectory(string stPath, bool bCreateParents, bool bFailIfExists)
        {
            if (Directory.Exists(stPath))
            {
                if (bFailIfExists)
                    throw new IOException("The directory already exists: " + stPath);
                return new DirectoryInfo(stPath);
            }
            string stParent = Path.GetDirectoryName(Path.GetFullPath(stPath));
            if (!bCreateParents && stParent != null && !Directory.Exists(stParent))
                throw new DirectoryNotFoundException("The parent directory does not exist: " + stParent);
            return Directory.CreateDirectory(stPath);
        }

        /// <summary>Like Delete, but tries again (up to nRetries times, 100 ms apart) while a file is still in use.</summary>
        public static void DeleteStubbornly(string stPath, bool bRecursive, bool bIgnoreReadOnly, bool bIgnoreErrors, bool bKeepRootDir, int nRetries)
        {
            for (int nTry = 0; ; nTry++)
            {
                try
                {
                    Delete(stPath, bRecursive, bIgnoreReadOnly, false, bKeepRootDir);
                    return;
                }
                catch (System.Exception ex) when ((ex is IOException || ex is System.UnauthorizedAccessException) && (nTry < nRetries || bIgnoreErrors))
                {
                    if (nTry >= nRetries)
                        return;
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
    }
}
