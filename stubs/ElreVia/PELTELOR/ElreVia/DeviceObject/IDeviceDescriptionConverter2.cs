// Stand-in of the host (IDE core) type IDeviceDescriptionConverter2: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter that reports notifications while importing and cleans up afterwards.</summary>
    public interface IDeviceDescriptionConverter2 : IDeviceDescriptionConverter
    {
        bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler);

        void CleanUp();
    }
}
