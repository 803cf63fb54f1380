// Replacement of the installer toolkit's Microsoft.Deployment.Compression.Zip.ZipInfo (not served by any registry here),
// not the real library: only what part 017 (Crash) calls, the packing done by System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Microsoft.Deployment.Compression.Zip
{
    /// <summary>
    /// A zip archive on disk, named by its path.
    /// </summary>
    public class ZipInfo
    {
        private readonly string _path;

        public ZipInfo(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            _path = path;
        }

        /// <summary>
        /// Writes the archive anew with the given files. sourceFileNames[i] (relative to sourceDirectory, or as it
        /// stands when sourceDirectory is null) is stored under fileNames[i]; with no fileNames, under its own name.
        /// </summary>
        public void PackFiles(string sourceDirectory, IList<string> sourceFileNames, IList<string> fileNames)
        {
            if (sourceFileNames == null)
            {
                throw new ArgumentNullException("sourceFileNames");
            }
            if (fileNames != null && fileNames.Count != sourceFileNames.Count)
            {
                throw new ArgumentOutOfRangeException("fileNames", "fileNames must have as many items as sourceFileNames.");
            }
            using (FileStream stream = new FileStream(_path, FileMode.Create, FileAccess.Write))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                for (int i = 0; i < sourceFileNames.Count; i++)
                {
                    string source = sourceDirectory == null ? sourceFileNames[i] : Path.Combine(sourceDirectory, sourceFileNames[i]);
                    string entryName = fileNames != null ? fileNames[i] : Path.GetFileName(sourceFileNames[i]);
                    archive.CreateEntryFromFile(source, entryName, CompressionLevel.Optimal);
                }
            }
        }
    }
}
