// Stand-in of the host (IDE core) type ZipUtil: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Packs a folder into a zip file and unpacks one (over System.IO.Compression).</summary>
    public static class ZipUtil
    {
        /// <summary>Writes the files of the folder (with its sub-folders when asked) into the zip file, which is replaced.</summary>
        public static void ZipDirectory(string stDirectory, string stZipFile, bool bRecursive)
        {
            if (File.Exists(stZipFile))
                File.Delete(stZipFile);
            string stRoot = Path.GetFullPath(stDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = ZipFile.Open(stZipFile, ZipArchiveMode.Create))
            {
                foreach (string stFile in Directory.GetFiles(stDirectory, "*", bRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    string stEntry = Path.GetFullPath(stFile).Substring(stRoot.Length).Replace(Path.DirectorySeparatorChar, '/');
                    archive.CreateEntryFromFile(stFile, stEntry);
                }
            }
        }

        /// <summary>Writes the entries of the zip file into the folder (made when missing); files there are replaced.</summary>
        public static void Unzip(string stZipFile, string stDirectory)
        {
            Directory.CreateDirectory(stDirectory);
            string stRoot = Path.GetFullPath(stDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = ZipFile.OpenRead(stZipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string stTarget = Path.GetFullPath(Path.Combine(stDirectory, entry.FullName));
                    if (!stTarget.StartsWith(stRoot))
                        throw new IOException("The zip entry '" + entry.FullName + "' lies outside the folder.");
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(stTarget);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(stTarget));
                    entry.ExtractToFile(stTarget, true);
                }
            }
        }
    }
}
