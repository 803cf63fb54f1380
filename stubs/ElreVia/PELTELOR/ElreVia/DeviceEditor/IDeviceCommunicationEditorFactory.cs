// Stand-in of the host (IDE core) type IDeviceCommunicationEditorFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Creates the communication editor (the communication settings pages) of a device.</summary>
    public interface IDeviceCommunicationEditorFactory
    {
        ICommunicationEditor Create(IDeviceObject device);
    }
}
