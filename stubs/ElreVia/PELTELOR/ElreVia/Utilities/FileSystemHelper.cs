// Stand-in of the host (IDE core) type FileSystemHelper: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public static class FileSystemHelper
    {
        /// <summary>Creates the folder (and its parents) unless it is there.</summary>
        public static void CreateDirectoryIfNotExisting(string stPath)
        {
            if (!Directory.Exists(stPath))
                Directory.CreateDirectory(stPath);
        }
    }
}
