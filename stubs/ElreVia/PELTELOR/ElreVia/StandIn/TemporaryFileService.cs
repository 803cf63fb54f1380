// Stand-in of the host (IDE core) type TemporaryFileService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The temporary files of the stand-in engine: in a folder of their own below the system's temporary folder.</summary>
    internal class TemporaryFileService : ITemporaryFileService
    {
        readonly Lazy<string> _folder = new Lazy<string>(() =>
        {
            string folder = Path.Combine(Path.GetTempPath(), "ElreVia.StandIn." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        });

        public string GetTempFile(string stName, string stExtension)
        {
            return GetTempFile(stName + "_" + Guid.NewGuid().ToString("N") + stExtension);
        }

        public string GetTempFolder(string stName)
        {
            string stPath = Path.Combine(_folder.Value, stName);
            Directory.CreateDirectory(stPath);
            return stPath;
        }

        public string GetTempFile(string stName)
        {
            string stPath = Path.Combine(_folder.Value, stName);
            File.WriteAllBytes(stPath, new byte[0]);
            return stPath;
        }
    }
}
