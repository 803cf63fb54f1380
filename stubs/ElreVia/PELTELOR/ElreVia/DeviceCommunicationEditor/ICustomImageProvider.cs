// Stand-in of the host (IDE core) type ICustomImageProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A plug-in that gives its own picture (an Image or an Icon; null: the default) for a device.</summary>
    public interface ICustomImageProvider
    {
        object GetCustomImageOrIcon(CustomImageType type, IDeviceIdentification deviceIdentification);
    }
}
