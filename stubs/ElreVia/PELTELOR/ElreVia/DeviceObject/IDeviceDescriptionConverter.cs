// Stand-in of the host (IDE core) type IDeviceDescriptionConverter: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Converts a device description file of some format into one or more device descriptions of the repository's format.</summary>
    public interface IDeviceDescriptionConverter
    {
        /// <summary>Reads the file; false when it cannot be converted.</summary>
        bool Import(Stream stream, string stStreamName);

        /// <summary>How many device descriptions the last import yielded.</summary>
        int DeviceDescriptionCount { get; }

        /// <summary>Writes the converted device description at the index to the stream; returns its name.</summary>
        string GetDeviceDescription(int nIndex, Stream stream);
    }
}
