// Missing vendor code (PelreLin.FenlaRex.CommonUtilities.Tar), written for this build: an entry of a tar archive (053 writes a
// firmware package's files into one for the controller), with the members its callers use.
using System;
using System.IO;

namespace PelreLin.FenlaRex.CommonUtilities.Tar
{
    public class TarEntry
    {
        TarEntry()
        {
        }

        /// <summary>The entry's name (its path in the archive, with '/' between folders).</summary>
        public string Name { get; set; }

        /// <summary>The file on disk the entry is read from; null for an entry whose data is given as a stream.</summary>
        public string File { get; private set; }

        /// <summary>The time of the last change, written into the header.</summary>
        public DateTime ModTime { get; set; } = DateTime.UtcNow;

        /// <summary>An entry for a file on disk, named by its path.</summary>
        public static TarEntry CreateEntryFromFile(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException(nameof(fileName));
            return new TarEntry
            {
                File = fileName,
                Name = fileName.Replace('\\', '/'),
                ModTime = new FileInfo(fileName).LastWriteTimeUtc
            };
        }

        /// <summary>An entry with only a name (its data is given when it is written).</summary>
        public static TarEntry CreateTarEntry(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            return new TarEntry { Name = name.Replace('\\', '/') };
        }
    }
}
