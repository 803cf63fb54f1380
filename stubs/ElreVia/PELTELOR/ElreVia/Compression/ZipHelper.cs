// Stand-in of the host (IDE core) type ZipHelper: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Compression
{
    /// <summary>Packs files into a zip archive.</summary>
    public static class ZipHelper
    {
        /// <summary>
        /// Writes <paramref name="stZipFile"/> (replacing it) with each file under the entry name
        /// at the same index. Level 0 stores, 1 to 5 compress fast, above that compress best.
        /// </summary>
        public static void Pack(string stZipFile, string[] files, string[] entryNames)
        {
            Pack(stZipFile, files, entryNames, 6);
        }

        public static void Pack(string stZipFile, string[] files, string[] entryNames, int nLevel)
        {
            CompressionLevel level = nLevel <= 0 ? CompressionLevel.NoCompression
                : nLevel <= 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            if (File.Exists(stZipFile))
                File.Delete(stZipFile);
            using (ZipArchive archive = ZipFile.Open(stZipFile, ZipArchiveMode.Create))
            {
                for (int i = 0; i < files.Length; i++)
                    archive.CreateEntryFromFile(files[i], entryNames[i], level);
            }
        }
    }
}
