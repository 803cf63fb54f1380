// Stand-in of the host (IDE core) type DeviceRepositoryFileImport: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The host repository's import of a description file by its path (for part 091's update components).</summary>
    public static class DeviceRepositoryFileImport
    {
        extension(IDeviceRepository repository)
        {
            /// <summary>Installs the description file into the source (through the repository's stream import).</summary>
            public IDeviceIdentification ImportDevice(string filePath, IRepositorySource src)
            {
                using (FileStream stream = File.OpenRead(filePath))
                    return PELTELOR.ElreVia.DeviceRepositoryImport.ImportDevice(repository, stream, src, filePath);
            }
        }
    }
}
