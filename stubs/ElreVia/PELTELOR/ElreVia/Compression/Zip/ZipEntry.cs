// Stand-in of the host (IDE core) type ZipEntry: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Compression.Zip
{
    /// <summary>An entry of a zip archive being written, by its name.</summary>
    public class ZipEntry
    {
        public ZipEntry(string stName)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            Name = stName;
        }

        public string Name { get; }
    }
}
